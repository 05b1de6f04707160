// Does the mod loader's part: adds the plug-in to a GameObject, which runs its Awake, then prints what
// the plug-in registered.
using HSRCatExtraLIB;
using LethalLib.Modules;
using System;
using UnityEngine;

new GameObject().AddComponent<Plugin>();

foreach (ScrapItem scrap in Items.scrapItems)
    Console.WriteLine($"Scrap: {scrap.item.itemName}, rarity {scrap.rarity}, levels {scrap.spawnLevels}");
foreach (ShopItem shop in Items.shopItems)
    Console.WriteLine($"Shop: {shop.item.itemName}, price {shop.price}: {shop.itemInfo.displayText}");
