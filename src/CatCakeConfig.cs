/*
 * Binds one synced integer config entry per loaded cat cake item, all under the "Cat cake rarity"
 * section and keyed by item name, and keeps them in a static dictionary keyed by the Item object.
 * The constructor reads Plugin.ItemList, so it can only run after the plugin has loaded its items.
 * The plugin then walks ItemRarity to register each item as scrap with the bound value.
 */
using BepInEx.Configuration;
using CSync.Extensions;
using CSync.Lib;
using LethalLib.Modules;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HSRCatExtraLIB
{
    public class CatCakeConfig : SyncedConfig2<CatCakeConfig> {
        /// <summary>
        /// The attribute marks the property's backing field for CSync; the dictionary is static, so
        /// every instance shares it and each construction replaces it.
        /// </summary>
        [field: SyncedEntryField]
        public static Dictionary<Item, SyncedEntry<int>> ItemRarity { get; private set; }

        /// <summary>
        /// The base identifier is the same string as the plugin GUID constant, so the two should
        /// change together.
        /// </summary>
        public CatCakeConfig(ConfigFile config) : base("LorroFen.HSRCatExtraLIB")
        {
            // Each construction resets the map, so entries from an earlier instance do not carry
            // over.
            ItemRarity = new Dictionary<Item, SyncedEntry<int>>();
            // Names listed here get a per-name default in the switch below; any other item falls
            // through to the default of 20.
            List<string> rarityGood = new List<string>()
            {
                "Sweet Sesame",
                "Farewell Amphoreus",
                "Destiny Mochi",
                "Huge Gambler",
                "Sweetest Nightmare"
            };

            foreach (Item item in Plugin.ItemList)
            {
                // An item with a null name is not in the list, so it takes the else branch.
                if (rarityGood.Contains(item.itemName))
                {

                    switch(item.itemName)
                    {
                        case "Sweet Sesame":
                            ItemRarity[item] = config.BindSyncedEntry("Cat cake rarity", item.itemName ?? "", 20, $"Changing rarity value for: {item.itemName}.\n\n" +
                        $"Enter your desired value." + "\n\nYou can check the names of the cats on my thunderstore wiki page.");
                            break;
                        case "Destiny Mochi":
                            // Destiny Mochi defaults to 50, the highest default here, and the
                            // plugin only spawns it on two level types.
                            ItemRarity[item] = config.BindSyncedEntry("Cat cake rarity", item.itemName ?? "", 50, $"Changing rarity value for: {item.itemName}.\n\n" +
                        $"Enter your desired value." + "\n\nYou can check the names of the cats on my thunderstore wiki page.");
                            break;
                        case "Huge Gambler":
                            // Huge Gambler defaults to 5, a quarter of the usual 20.
                            ItemRarity[item] = config.BindSyncedEntry("Cat cake rarity", item.itemName ?? "", 5, $"Changing rarity value for: {item.itemName}.\n\n" +
                        $"Enter your desired value." + "\n\nYou can check the names of the cats on my thunderstore wiki page.");
                            break;
                        case "Farewell Amphoreus":
                            ItemRarity[item] = config.BindSyncedEntry("Cat cake rarity", item.itemName ?? "", 20, $"Changing rarity value for: {item.itemName}.\n\n" +
                        $"Enter your desired value." + "\n\nYou can check the names of the cats on my thunderstore wiki page.");
                        break;
                        case "Sweetest Nightmare":
                            ItemRarity[item] = config.BindSyncedEntry("Cat cake rarity", item.itemName ?? "", 20, $"Changing rarity value for: {item.itemName}.\n\n" +
                        $"Enter your desired value." + "\n\nYou can check the names of the cats on my thunderstore wiki page.");
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    ItemRarity[item] = config.BindSyncedEntry("Cat cake rarity", item.itemName ?? "", 20, $"Changing rarity value for: {item.itemName}.\n\n"+
                        $"Enter your desired value." + "\n\nYou can check the names of the cats on my thunderstore wiki page.");
                }
            }

            // Registration comes last, after every item's entry has been bound.
            ConfigManager.Register(this);
        }

        public static void AssetLoader(List<string> list)
        {

        }

    }
}
