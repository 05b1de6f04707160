// Small working replacement for LethalLib, the modding library, which is not served here: it keeps each
// registered scrap item, shop item and network prefab in a list, where the game would read it. The
// game that reads them is not rebuilt.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LethalLib.Modules
{
    public static class Items
    {
        public static readonly List<ScrapItem> scrapItems = new List<ScrapItem>();
        public static readonly List<ShopItem> shopItems = new List<ShopItem>();

        public static void RegisterScrap(Item spawnableItem, int rarity, Levels.LevelTypes levelFlags)
        {
            scrapItems.Add(new ScrapItem { item = spawnableItem, rarity = rarity, spawnLevels = levelFlags });
        }

        public static void RegisterShopItem(Item shopItem, TerminalNode buyNode1, TerminalNode buyNode2, TerminalNode itemInfo, int price)
        {
            shopItems.Add(new ShopItem { item = shopItem, buyNode1 = buyNode1, buyNode2 = buyNode2, itemInfo = itemInfo, price = price });
        }
    }

    public class ScrapItem
    {
        public Item item;
        public int rarity;
        public Levels.LevelTypes spawnLevels;
    }

    public class ShopItem
    {
        public Item item;
        public TerminalNode buyNode1;
        public TerminalNode buyNode2;
        public TerminalNode itemInfo;
        public int price;
    }

    public static class Levels
    {
        /// <summary>
        /// The game's level types, one flag each, so that a scrap item can name several.
        /// </summary>
        [Flags]
        public enum LevelTypes
        {
            None = 0,
            ExperimentationLevel = 1 << 0,
            AssuranceLevel = 1 << 1,
            VowLevel = 1 << 2,
            OffenseLevel = 1 << 3,
            MarchLevel = 1 << 4,
            RendLevel = 1 << 5,
            DineLevel = 1 << 6,
            TitanLevel = 1 << 7,
            AdamanceLevel = 1 << 8,
            ArtificeLevel = 1 << 9,
            EmbrionLevel = 1 << 10,
            All = (1 << 11) - 1
        }
    }

    public static class NetworkPrefabs
    {
        public static readonly List<GameObject> prefabs = new List<GameObject>();

        public static void RegisterNetworkPrefab(GameObject prefab)
        {
            prefabs.Add(prefab);
        }
    }

    public static class Utilities
    {
        /// <summary>
        /// Plain stand-in: the engine stand-in has no audio, so there are no mixer groups to fix.
        /// </summary>
        public static void FixMixerGroups(GameObject prefab)
        {
        }
    }
}
