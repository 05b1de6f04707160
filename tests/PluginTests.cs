/*
 * Starts the plug-in as the mod loader would, by adding it to a new GameObject, then checks what
 * it left in the LethalLib registries, in the config file and in Plugin's static lists. Each start
 * appends to static lists, so Start clears them first. The config file outlives a start, which is
 * how an edited value is shown to be read back. A test that changes Plugin.ItemAssets restores it
 * in a finally block, since later tests read the same list.
 */
using LethalLib.Modules;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace HSRCatExtraLIB.Tests
{
    // The plug-in's state is static, so these tests stay in one class, which xunit runs one at a time.
    public class PluginTests
    {
        /// <summary>
        /// BaseUnityPlugin names the config file after the GUID in the plug-in's BepInPlugin
        /// attribute, so this file name must match that GUID.
        /// </summary>
        private static readonly string ConfigPath = Path.Combine(AppContext.BaseDirectory, "BepInEx", "config", "LorroFen.HSRCatExtraLIB.cfg");

        // Starts the plug-in as the mod loader does, on registries emptied of any earlier start.
        private static void Start()
        {
            // Without clearing, a second start would leave every item registered twice, and the
            // comparisons with ItemList would fail.
            Items.scrapItems.Clear();
            Items.shopItems.Clear();
            NetworkPrefabs.prefabs.Clear();
            new GameObject().AddComponent<Plugin>();
        }

        [Fact]
        public void StartLoadsEveryListedItemAndLogsAndSkipsAPathTheBundleLacks()
        {
            const string missing = "Assets/CatCake Assets/missing/missing cake.asset";
            TextWriter standardError = Console.Error;
            StringWriter errors = new StringWriter();
            // Inserted first, so the missing path has to be skipped before any listed asset loads.
            Plugin.ItemAssets.Insert(0, missing);
            Console.SetError(errors);
            try
            {
                Start();
            }
            finally
            {
                // Removed before the asserts, so the count check means that every real listed path
                // became exactly one item.
                Plugin.ItemAssets.Remove(missing);
                Console.SetError(standardError);
            }

            Assert.Contains($"{missing} is not accessible", errors.ToString());
            Assert.Equal(Plugin.ItemAssets.Count, Plugin.ItemList.Count);
        }

        [Fact]
        public void ConfigBindsOneRarityPerItemAndAnEditedValueIsUsedOnTheNextStart()
        {
            // With no file at first, every value written comes from a default, and Bind saves the
            // file after each new entry.
            File.Delete(ConfigPath);
            try
            {
                Start();
                string[] lines = File.ReadAllLines(ConfigPath);
                Assert.Equal("[Cat cake rarity]", Assert.Single(lines, line => line.StartsWith("[")));
                Dictionary<string, string> rarities = lines.Where(line => line.Contains(" = ")).ToDictionary(line => line.Split(" = ")[0], line => line.Split(" = ")[1]);
                // This also shows one entry per item, because ToDictionary throws on a repeated
                // key and Save writes entries in the order they were bound.
                Assert.Equal(Plugin.ItemList.Select(item => item.itemName), rarities.Keys);
                Assert.Equal("50", rarities["Destiny Mochi"]);
                Assert.Equal("5", rarities["Huge Gambler"]);
                Assert.Equal(129, rarities.Values.Count(value => value == "20"));

                // The Replace only matches because Save writes entries as "key = value". The next
                // start builds a new ConfigFile that reads 7 back through Convert.ChangeType.
                File.WriteAllText(ConfigPath, File.ReadAllText(ConfigPath).Replace("Sweet Sesame = 20", "Sweet Sesame = 7"));
                Start();
                Assert.Equal(7, Items.scrapItems.Single(scrap => scrap.item.itemName == "Sweet Sesame").rarity);
            }
            finally
            {
                // Deleted afterwards, so later starts bind the defaults again.
                File.Delete(ConfigPath);
            }
        }

        [Fact]
        public void EveryItemIsRegisteredAsScrapWithItsRarityLevelsAndNetworkPrefab()
        {
            Start();

            Assert.Equal(Plugin.ItemList, Items.scrapItems.Select(scrap => scrap.item));
            foreach (ScrapItem scrap in Items.scrapItems)
            {
                Assert.Equal(CatCakeConfig.ItemRarity[scrap.item].Value, scrap.rarity);
                Levels.LevelTypes levels = scrap.item.itemName == "Destiny Mochi" ? Levels.LevelTypes.ArtificeLevel | Levels.LevelTypes.EmbrionLevel : Levels.LevelTypes.All;
                Assert.Equal(levels, scrap.spawnLevels);
                Assert.Equal(2900, scrap.item.spawnPrefab.GetComponentsInChildren<MeshRenderer>()[0].materials[0].renderQueue);
            }
            Assert.Equal(Plugin.ItemList.Select(item => item.spawnPrefab), NetworkPrefabs.prefabs);
        }

        [Fact]
        public void ExactlyTheSixNamedItemsBecomeShopItemsEachWithItsOwnTerminalNode()
        {
            // A word from each item's own line of terminal text.
            Dictionary<string, string> ownLines = new Dictionary<string, string>
            {
                ["Farewell Amphoreus"] = "Hello world",
                ["Gambler Mochi"] = "gambling",
                ["Harmonious Mochi"] = "sings",
                ["Nihility Cat Cake"] = "staring",
                ["Sleepy Snack"] = "sleeping",
                ["Sweet Sesame"] = "bias",
            };

            Start();

            // Sorted because only the set of shop items is checked, not the order they were
            // registered in.
            Assert.Equal(ownLines.Keys, Items.shopItems.Select(shop => shop.item.itemName).OrderBy(name => name));
            // Distinct compares by reference, so six means no terminal node is shared.
            Assert.Equal(6, Items.shopItems.Select(shop => shop.itemInfo).Distinct().Count());
            foreach (ShopItem shop in Items.shopItems)
            {
                Assert.True(shop.itemInfo.clearPreviousText);
                Assert.StartsWith("With the collaboration of Hertas Space Station", shop.itemInfo.displayText);
                Assert.Contains(ownLines[shop.item.itemName], shop.itemInfo.displayText);
                Assert.InRange(shop.price, 100, 149);
            }

            // Another player's game sets the same prices.
            Dictionary<string, int> prices = Items.shopItems.ToDictionary(shop => shop.item.itemName, shop => shop.price);
            // A fresh start must give every item the same price again.
            Start();
            Assert.Equal(prices, Items.shopItems.ToDictionary(shop => shop.item.itemName, shop => shop.price));
        }

        [Fact]
        public void RemovePostProcessingMovesOpaqueMaterialsOfThePrefabAndItsChildren()
        {
            GameObject prefab = new GameObject();
            GameObject child = new GameObject();
            // SetParent adds the child to the prefab's children, which is how
            // GetComponentsInChildren reaches it.
            child.transform.SetParent(prefab.transform);
            MeshRenderer transparent = prefab.AddComponent<MeshRenderer>();
            transparent.materials = new[] { new Material { renderQueue = 3000 } };
            MeshRenderer opaque = child.AddComponent<MeshRenderer>();
            opaque.materials = new[] { new Material { renderQueue = 2999 } };

            Plugin.RemovePostProcessing(prefab);
            // A null prefab must be ignored without throwing.
            Plugin.RemovePostProcessing(null);

            // 2999 and 3000 sit on either side of the limit: only the material below 3000 is
            // moved.
            Assert.Equal(2900, opaque.materials[0].renderQueue);
            Assert.Equal(3000, transparent.materials[0].renderQueue);
        }
    }
}
