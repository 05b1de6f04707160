/*
 * Loads cat cake items from an asset bundle next to the plugin's assembly, binds a synced rarity
 * setting for each, then registers every item as network-spawnable scrap and sells a chosen few in
 * the shop. Awake drives everything in a fixed order: it fills ItemList from the bundle, builds
 * CatCakeConfig, which reads ItemList, and then walks CatCakeConfig.ItemRarity to register each
 * item. RegisterCatCakes prepares the item's spawn prefab and adds it as scrap, and
 * ValidateShopItem builds a terminal info page and a price for the names it lists. The static
 * fields let CatCakeConfig reach the loaded items.
 */
using BepInEx;
using BepInEx.Configuration;
using CSync.Lib;
using CSync.Extensions;
using LethalLib.Modules;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace HSRCatExtraLIB
{
    /// <summary>
    /// The plugin identity comes from the three constants below; the GUID is repeated as a literal
    /// in CatCakeConfig's base call.
    /// </summary>
    [BepInPlugin(GUID, NAME, VERSION)]

    public class Plugin : BaseUnityPlugin
    {
        const string GUID = "LorroFen.HSRCatExtraLIB";
        const string NAME = "HSR Cat Extra LIB";
        const string VERSION = "1.14.6";

        /// <summary>
        /// Set at the start of Awake; it stays null until then.
        /// </summary>
        public static Plugin Instance;

        /// <summary>
        /// Paths inside the bundle, loaded in list order, so ItemList and the config entries follow
        /// this order; a path that does not resolve to an Item is logged and skipped rather than
        /// stopping the load.
        /// </summary>
        public static List<string> ItemAssets = new List<string>()
        {
            "Assets/CatCake Assets/vag cake/vag cake.asset",
            "Assets/CatCake Assets/bronya/guardian cake.asset",
            "Assets/CatCake Assets/black swan/lavender mochi.asset",
            "Assets/CatCake Assets/mydei/spicy pomegranate cake.asset",
            "Assets/CatCake Assets/yingxing/sweet sesame.asset",
            "Assets/CatCake Assets/lynx/survival cake.asset",
            "Assets/CatCake Assets/robin/Harmonious Mochi.asset",
            "Assets/CatCake Assets/lygus/antikytheran cake.asset",
            "Assets/CatCake Assets/hanya/oracle cake.asset",
            "Assets/CatCake Assets/luocha/abundance cake.asset",
            "Assets/CatCake Assets/fu xuan/sakura mochi.asset",
            "Assets/CatCake Assets/arlan/grape pudding.asset",
            "Assets/CatCake Assets/black swacheron/black swacheron.asset",
            "Assets/CatCake Assets/gepard/crystallised ice mochi.asset",
            "Assets/CatCake Assets/jiaoqiu/chef cake.asset",
            "Assets/CatCake Assets/boss aventurine/the gambler mochi.asset",
            "Assets/CatCake Assets/terrae/golden rice dumpling.asset",
            "Assets/CatCake Assets/cerydra/checkmate cake.asset",
            "Assets/CatCake Assets/gallagher/enigmatic snack.asset",
            "Assets/CatCake Assets/screwllum/intellitron cake.asset",
            "Assets/CatCake Assets/huo huo/haunted mochi.asset",
            "Assets/CatCake Assets/sparkle/Mischievious Mochi.asset",
            "Assets/CatCake Assets/mina/scarlet cake.asset",
            "Assets/CatCake Assets/flame reaver/crumbling moonstone.asset",
            "Assets/CatCake Assets/baiheng/sweet cotton candy mochi.asset",
            "Assets/CatCake Assets/huge aventurine/Huge Gambler.asset",
            "Assets/CatCake Assets/yanqing/sweet mochi cake.asset",
            "Assets/CatCake Assets/fugue/sweet fireberry cake.asset",
            "Assets/CatCake Assets/rappa/Ninja Cake.asset",
            "Assets/CatCake Assets/welt/welt.asset",
            "Assets/CatCake Assets/acheron/Nihility Cat Cake.asset",
            "Assets/CatCake Assets/luka/boxing mochi.asset",
            "Assets/CatCake Assets/tribbie daisy stack/tribbie daisy stack.asset",
            "Assets/CatCake Assets/jade/jade cake.asset",
            "Assets/CatCake Assets/Hyacine/Strawberry Swirl Cake.asset",
            "Assets/CatCake Assets/argenti/rose cake.asset",
            "Assets/CatCake Assets/boothill/mechanical cake.asset",
            "Assets/CatCake Assets/hunt march/pink blossom cake.asset",
            "Assets/CatCake Assets/sampo/Scammer Cake.asset",
            "Assets/CatCake Assets/cipher/Thievery Mochi.asset",
            "Assets/CatCake Assets/yunli/Fireflame Cake.asset",
            "Assets/CatCake Assets/feixiao/whirlwind cake.asset",
            "Assets/CatCake Assets/sam/burnt oat cake roll.asset",
            "Assets/CatCake Assets/aglaea/marigold mochi.asset",
            "Assets/CatCake Assets/moze/shadow mochi.asset",
            "Assets/CatCake Assets/yaoshi/Sweet Abundance Cake.asset",
            "Assets/CatCake Assets/svarog/automated snack.asset",
            "Assets/CatCake Assets/anaxa/scholarly Snack.asset",
            "Assets/CatCake Assets/cerces/Golden Hibiscus.asset",
            "Assets/CatCake Assets/silverwolf/Gamer Snack.asset",
            "Assets/CatCake Assets/himeko/coffee cake.asset",
            "Assets/CatCake Assets/sushang/Martial Mochi.asset",
            "Assets/CatCake Assets/evernight/dark ice cake.asset",
            "Assets/CatCake Assets/new sunday/Sweet Plum Pudding.asset",
            "Assets/CatCake Assets/tribbie/tribbie.asset",
            "Assets/CatCake Assets/natasha/doctor cake.asset",
            "Assets/CatCake Assets/hook/digger mochi.asset",
            "Assets/CatCake Assets/firefly/oat cake roll.asset",
            "Assets/CatCake Assets/sugilite/lilac rock candy.asset",
            "Assets/CatCake Assets/family cake/family cake.asset",
            "Assets/CatCake Assets/skott/Red Velvet Cake.asset",
            "Assets/CatCake Assets/sunday/Halovian Cake.asset",
            "Assets/CatCake Assets/Nihility Acheron/True Nihility Cake.asset",
            "Assets/CatCake Assets/seele/Butterfly Mochi.asset",
            "Assets/CatCake Assets/cyrene/love cake.asset",
            "Assets/CatCake Assets/aventurine/Gambler Mochi.asset",
            "Assets/CatCake Assets/phainon/Moonstone Mochi.asset",
            "Assets/CatCake Assets/khaslana/eternal moonstone cake.asset",
            "Assets/CatCake Assets/misha/sweet dreams mochi.asset",
            "Assets/CatCake Assets/cocolia/vanilla ice pudding.asset",
            "Assets/CatCake Assets/aha/confetti snack.asset",
            "Assets/CatCake Assets/mr reca/filmmaker snack.asset",
            "Assets/CatCake Assets/bailu/draconic snack.asset",
            "Assets/CatCake Assets/siobhan/Bubbly Mochi.asset",
            "Assets/CatCake Assets/xueyi/Xueyi Cat Cake.asset",
            "Assets/CatCake Assets/dr ratio/intelligent cake.asset",
            "Assets/CatCake Assets/lorrofen/Snowdrop Mochi.asset",
            "Assets/CatCake Assets/lorrofen 2/Refined Snowdrop Mochi.asset",
            "Assets/CatCake Assets/kakavasha/sweet honey slice.asset",
            "Assets/CatCake Assets/tingyun/Amicassador Cat.asset",
            "Assets/CatCake Assets/hysilen/seasong blackberry cake.asset",
            "Assets/CatCake Assets/lingsha/sweet scented cake.asset",
            "Assets/CatCake Assets/castorice/nightbloom blossom cake.asset",
            "Assets/CatCake Assets/jingliu/mooncake snack.asset",
            "Assets/CatCake Assets/serval/Musical Mochi.asset",
            "Assets/CatCake Assets/dan feng/lotus cake.asset",
            "Assets/CatCake Assets/topaz/Financial Cat.asset",
            "Assets/CatCake Assets/the herta/the wisteria cake.asset",
            "Assets/CatCake Assets/asta/astronomy snack.asset",
            "Assets/CatCake Assets/elio/destiny mochi.asset",
            "Assets/CatCake Assets/imbibitor lunae/azure flower cake.asset",
            "Assets/CatCake Assets/jing yuan/sleepy snack.asset",
            "Assets/CatCake Assets/yukong/sky soaring cake.asset",
            "Assets/CatCake Assets/pela/blueberry muffin.asset",
            "Assets/CatCake Assets/refined kafka/refined shader cat.asset",
            "Assets/CatCake Assets/chaos twins/chaos twins.asset",
            "Assets/CatCake Assets/doctor youre huge/doctor youre huge.asset",
            "Assets/CatCake Assets/aventurine youre huge/aventurine youre huge.asset",
            "Assets/CatCake Assets/birthday gambler/Birthday Gambler.asset",
            "Assets/CatCake Assets/farewell amphoreus/Farewell Amphoreus.asset",
            "Assets/CatCake Assets/owlbert/owl cat.asset",
            "Assets/CatCake Assets/phantylia/phantylia.asset",
            "Assets/CatCake Assets/lygus cyrene/allegory of romance.asset",
            "Assets/CatCake Assets/cyrene big/romance cake.asset",
            "Assets/CatCake Assets/yao guang/Royal Peacock Cat.asset",
            "Assets/CatCake Assets/cyyu/tech mochi.asset",
            "Assets/CatCake Assets/auri/sweetest nightmare.asset",
            "Assets/CatCake Assets/sparxie/Mischievious Streamer Cat.asset",
            "Assets/CatCake Assets/toodles/circus kitty.asset",
            "Assets/CatCake Assets/irontomb herta/the wisteria scepter.asset",
            "Assets/CatCake Assets/ashveil/detective cake.asset",
            "Assets/CatCake Assets/pearl/luminescent cake.asset",
            "Assets/CatCake Assets/evanescia/sakura blossom dango.asset",
            "Assets/CatCake Assets/saber/Cobalt Pie.asset",
            "Assets/CatCake Assets/nihilux/Manga Kitty.asset",
            "Assets/CatCake Assets/dahlia/Everburning Flame.asset",
            "Assets/CatCake Assets/sparxiecon/smileforsparxiecon.asset",
            "Assets/CatCake Assets/kuchiba/vanilla flan.asset",
            "Assets/CatCake Assets/archer/cherry pie.asset",
            "Assets/CatCake Assets/taoran/Azure Seasalt Pudding.asset",
            "Assets/CatCake Assets/fulwish/Happiness Cake.asset",
            "Assets/CatCake Assets/mortenaxblade/kindling forge sesame.asset",
            "Assets/CatCake Assets/silverwolflv999/Pro Gamer Snack.asset",
            "Assets/CatCake Assets/gilgamesh/golden pie.asset",
            "Assets/CatCake Assets/aha aha/ahaaha.asset",
            "Assets/CatCake Assets/rin/ruby cupcake.asset",
            "Assets/CatCake Assets/himekonova/novastar.asset",
            "Assets/CatCake Assets/aventurine waveflair/cerulean wavestars.asset",
            "Assets/CatCake Assets/obbevex/unknown tresspassers.asset",
            "Assets/CatCake Assets/suspicioussesame/sussesame.asset",
            "Assets/CatCake Assets/robin summer/Summeretto Harmony.asset",

            //if you add extra content append here
        };
        /// <summary>
        /// Built in Awake once ItemList is filled; its constructor fills the static
        /// CatCakeConfig.ItemRarity that Awake then iterates.
        /// </summary>
        public static CatCakeConfig config;
        /// <summary>
        /// Recreated on each Awake and read by the CatCakeConfig constructor, so it must be filled
        /// before the config is built.
        /// </summary>
        public static List<Item> ItemList;

        private void Awake()
        {
            Instance = this;
            ItemList = new List<Item>();

            // load in assets
            // loading asset bundle from file is faster and more stable than LoadFromMemory
            var modLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // The bundle file is expected beside the plugin's DLL under this exact name.
            var bundleLocation = Path.Combine(modLocation, "hsrcatextralib");
            var bundle = AssetBundle.LoadFromFile(bundleLocation);

            //prefabs
            foreach (var asset in ItemAssets)
            {
                // LoadAsset yields null when the path is missing or the asset is not an Item,
                // which the check below catches.
                Item item = bundle.LoadAsset<Item>(asset);
                if (item == null)
                {
                    Debug.LogError($"{asset} is not accessible, please check your asset path again");
                    continue;
                }

                // Only items that loaded reach the list, so a skipped asset gets no config entry,
                // no scrap registration and no shop entry.
                ItemList.Add(item);
            }

            // This has to follow the loading loop, because the constructor binds an entry per item
            // in ItemList.
            config = new CatCakeConfig(Config);

            // Each dictionary entry pairs an item with its synced rarity entry; every item goes
            // through scrap registration, and the shop check decides whether it is also sold.
            foreach (var item in CatCakeConfig.ItemRarity)
            {
                // The SyncedEntry<int> is passed where an int is expected, so its current value at
                // this moment becomes the rarity.
                RegisterCatCakes(item.Key, item.Value);
                ValidateShopItem(item.Key);
            }
            Logger.LogInfo("LorroFen.HSRCatExtraLIB is loaded ! ... Meow! Please feed us!");
        }

        /// <summary>
        /// Walks every MeshRenderer under the prefab and moves each material whose render queue is
        /// below 3000, Unity's transparent range, to 2900, so those materials stay out of the
        /// transparent queue but draw after the lower opaque queues; a null prefab is left alone.
        /// </summary>
        public static void RemovePostProcessing(GameObject spawnPrefab)
        {
            if(spawnPrefab != null)
            {
                MeshRenderer[] meshRenderers = spawnPrefab.GetComponentsInChildren<MeshRenderer>();
                foreach(MeshRenderer meshRenderer in meshRenderers)
                {
                    Material[] materials = meshRenderer.materials;
                    foreach(Material material in materials)
                    {
                        // Materials already at 3000 or above are left as they are; the ones below
                        // are all set to the same 2900.
                        if (material.renderQueue < 3000)
                            material.renderQueue = 2900;
                    }
                }
            }
        }

        /// <summary>
        /// The rarity passed in is the configured rarity weight for the item, which is handed on to
        /// scrap registration.
        /// </summary>
        void RegisterCatCakes(Item item, int rarity)
        {
            // The spawn prefab is changed and registered before the scrap call, so the prefab is
            // ready whenever the item spawns.
            GameObject ModPrefab = item.spawnPrefab;
            RemovePostProcessing(ModPrefab);
            // LethalLib registers the prefab as a network prefab so spawned copies can be handled
            // over the network, then applies its mixer-group fix to the same prefab.
            LethalLib.Modules.NetworkPrefabs.RegisterNetworkPrefab(ModPrefab);
            LethalLib.Modules.Utilities.FixMixerGroups(ModPrefab);

            // Destiny Mochi is limited to the Artifice and Embrion level types, combined as flags
            // with a bitwise OR; every other item may appear on all levels.
            if (item.itemName == "Destiny Mochi") Items.RegisterScrap(item, rarity, LethalLib.Modules.Levels.LevelTypes.ArtificeLevel | LethalLib.Modules.Levels.LevelTypes.EmbrionLevel);
            else
            {
                Items.RegisterScrap(item, rarity, LethalLib.Modules.Levels.LevelTypes.All);
            }
        }

        /// <summary>
        /// Builds a shop listing only for the names below, pairing a shared intro text with a
        /// per-item line and a price worked out from the name.
        /// </summary>
        void ValidateShopItem(Item item)
        {
            // Each name here has a matching case in the switch below that sets its terminal text.
            List<string> names = new List<string>()  
            {
                "Nihility Cat Cake",
                "Gambler Mochi",
                "Sweet Sesame",
                "Harmonious Mochi",
                "Sleepy Snack",
                "Farewell Amphoreus",

            };

            // A name match is exact and case-sensitive. The price binds as 100 + (sum % 50), so
            // "Sweet Sesame", whose character codes add up to 1158, gives 1158 % 50 = 8 and costs
            // 108.
            if (names.Contains(item.itemName))
            {
                // A fresh TerminalNode is created per shop item, and clearing previous text makes
                // the info page replace what the terminal showed before.
                TerminalNode infoTerminalNode = ScriptableObject.CreateInstance<TerminalNode>();
                infoTerminalNode.clearPreviousText = true;

                // Shared opening text that every listed item's description starts with.
                string markup = "With the collaboration of Hertas Space Station, the trailblazer can happily provide this cute gelatinous creature as a companion for your lonely adventure. Where does it come from exactly? Don't ask too many questions! All credits goes to cat cake food...Melbevik and Tovik suffered two days doing this, send us some help.......... ";

               // Each case appends one item's own line to the shared text; every name that passes
               // the check above has a case here.
               switch(item.itemName)
               {
                    case "Nihility Cat Cake":
                        infoTerminalNode.displayText = markup + "For some reason if you stare long enough into this cats eyes, you feel something staring back. But whats the worst that could happen, right?";
                        break;
                    case "Gambler Mochi":
                        infoTerminalNode.displayText = markup + "This cat in particular seems extremely fond of gambling... if it encourages you to play, think twice! Or not.";
                        break;
                    case "Sweet Sesame":
                        infoTerminalNode.displayText = markup + "Totally not bias putting this cute cat here.";
                        break;
                    case "Harmonious Mochi":
                        infoTerminalNode.displayText = markup + "This cat sings beautiful tunes, could it be some sort of idol in another life?";
                        break;
                    case "Sleepy Snack":
                        infoTerminalNode.displayText = markup + "Sometimes I can't tell if this cat is dead or sleeping... it sleeps like a rock, but I suppose thats the charm!";
                        break;
                    case "Farewell Amphoreus":
                        infoTerminalNode.displayText = markup + "... Hello world!";
                        break;
               }


                // The price, from 100 to 149, comes from the item's name, so every player's game
                // sets the same one for the same item.
                Items.RegisterShopItem(item, null, null, infoTerminalNode, 100 + item.itemName.Sum(c => c) % 50);
            }
        }
    }
}
