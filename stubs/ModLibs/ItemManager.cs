// Stand-in for ItemManager (with its PrefabManager and StatusEffectManager): loads the mod's embedded asset
// bundles, and when the game builds its databases puts the registered prefabs into ZNetScene, the items and
// their recipes into ObjectDB, and the custom status effects into ObjectDB and onto their items.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using HarmonyLib;
using PieceManager;
using UnityEngine;

namespace ItemManager
{
    [Flags]
    public enum Configurability
    {
        Disabled = 0,
        Recipe = 1,
        Stats = 2
    }

    public struct Requirement
    {
        public string itemName;
        public int amount;
        public int quality;
    }

    public class RequiredResourceList
    {
        public readonly List<Requirement> Requirements = new();

        public void Add(string itemName, int amount, int quality = 0) =>
            Requirements.Add(new Requirement { itemName = itemName, amount = amount, quality = quality });
    }

    public class CraftingStationList
    {
        public readonly List<(string station, int level)> Stations = new();

        public void Add(CraftingTable table, int level) => Stations.Add((PrefabManager.StationPrefab(table), level));

        public void Add(string customTable, int level) => Stations.Add((customTable, level));
    }

    public class Item
    {
        internal static readonly List<Item> registeredItems = new();
        public readonly GameObject Prefab;
        /// <summary>
        /// Nothing in this stub reads Configurable or EnabledStatsConfigs, so no recipe or stat
        /// config entries are created, as ItemManager would create them.
        /// </summary>
        public Configurability Configurable;
        public int CraftAmount = 1;
        public readonly RequiredResourceList RequiredItems = new();
        public readonly RequiredResourceList RequiredUpgradeItems = new();
        public readonly CraftingStationList Crafting = new();
        public readonly List<string> EnabledStatsConfigs = new();

        public Item(string assetBundleFileName, string prefabName, string folderName = "assets")
            : this(PrefabManager.RegisterAssetBundle(assetBundleFileName, folderName), prefabName)
        {
        }

        public Item(AssetBundle bundle, string prefabName)
        {
            Prefab = PrefabManager.RegisterPrefab(bundle, prefabName, true);
            registeredItems.Add(this);
        }

        internal IEnumerable<Recipe> BuildRecipes(ObjectDB db)
        {
            foreach ((string station, int level) in Crafting.Stations)
            {
                Recipe recipe = ScriptableObject.CreateInstance<Recipe>();
                recipe.name = "Recipe_" + Prefab.name;
                recipe.m_item = Prefab.GetComponent<ItemDrop>();
                recipe.m_amount = CraftAmount;
                recipe.m_minStationLevel = level;
                recipe.m_craftingStation = station == null ? null : PrefabManager.FindPrefab(station)?.GetComponent<CraftingStation>();
                recipe.m_resources = PrefabManager.Requirements(db, RequiredItems, RequiredUpgradeItems);
                yield return recipe;
            }
        }
    }

    public static class PrefabManager
    {
        private static readonly Dictionary<string, AssetBundle> bundleCache = new();
        internal static readonly List<GameObject> ZnetOnlyPrefabs = new();
        internal static readonly List<GameObject> ObjectDBPrefabs = new();

        static PrefabManager()
        {
            var harmony = new Harmony("org.bepinex.helpers.ItemManager");
            harmony.Patch(AccessTools.DeclaredMethod(typeof(ZNetScene), "Awake"),
                prefix: new HarmonyMethod(typeof(PrefabManager), nameof(Patch_ZNetSceneAwake)));
            // Only ObjectDB.Awake is patched here. ItemManager also hooks ObjectDB.CopyOtherDB, so
            // a database filled by that copy gets no custom items or recipes in this stub.
            harmony.Patch(AccessTools.DeclaredMethod(typeof(ObjectDB), "Awake"),
                postfix: new HarmonyMethod(AccessTools.DeclaredMethod(typeof(PrefabManager), nameof(Patch_ObjectDBAwake)), Priority.First));
        }

        internal static string StationPrefab(CraftingTable table) => table switch
        {
            CraftingTable.Workbench => "piece_workbench",
            CraftingTable.Cauldron => "piece_cauldron",
            _ => null
        };

        public static AssetBundle RegisterAssetBundle(string assetBundleFileName, string folderName = "assets")
        {
            if (bundleCache.TryGetValue(assetBundleFileName, out AssetBundle cached)) return cached;
            AssetBundle loaded = AssetBundle.GetAllLoadedAssetBundles().FirstOrDefault(b => b.name == assetBundleFileName);
            if (loaded == null)
            {
                string suffix = "." + folderName + "." + assetBundleFileName;
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
                {
                    // Every loaded assembly is searched and the first resource with a matching
                    // suffix is taken. ItemManager reads only the assembly it is compiled into.
                    string resource = assembly.GetManifestResourceNames().FirstOrDefault(r => r.EndsWith(suffix, StringComparison.Ordinal));
                    if (resource == null) continue;
                    using Stream stream = assembly.GetManifestResourceStream(resource)!;
                    using var memory = new MemoryStream();
                    stream.CopyTo(memory);
                    loaded = AssetBundle.LoadFromMemory(memory.ToArray());
                    break;
                }
            }

            return bundleCache[assetBundleFileName] = loaded ?? throw new FileNotFoundException("No embedded asset bundle " + assetBundleFileName);
        }

        public static GameObject RegisterPrefab(string assetBundleFileName, string prefabName, string folderName = "assets") =>
            RegisterPrefab(RegisterAssetBundle(assetBundleFileName, folderName), prefabName);

        public static GameObject RegisterPrefab(AssetBundle assets, string prefabName, bool addToObjectDb = false)
        {
            GameObject prefab = assets.LoadAsset<GameObject>(prefabName) ?? throw new KeyNotFoundException($"No prefab {prefabName} in {assets.name}");
            List<GameObject> list = addToObjectDb ? ObjectDBPrefabs : ZnetOnlyPrefabs;
            if (!list.Contains(prefab)) list.Add(prefab);
            return prefab;
        }

        internal static GameObject FindPrefab(string name) =>
            ZNetScene.instance ? ZNetScene.instance.GetPrefab(name)
                : ZnetOnlyPrefabs.Concat(ObjectDBPrefabs).Concat(BuildPiece.registeredPieces.Select(p => p.Prefab)).FirstOrDefault(p => p.name == name);

        internal static Piece.Requirement[] Requirements(ObjectDB db, RequiredResourceList craft, RequiredResourceList upgrade)
        {
            IEnumerable<string> names = craft.Requirements.Concat(upgrade.Requirements).Select(r => r.itemName).Distinct();
            return names.Select(name => new Piece.Requirement
                {
                    m_resItem = db.GetItemPrefab(name)?.GetComponent<ItemDrop>(),
                    m_amount = craft.Requirements.Where(r => r.itemName == name).Sum(r => r.amount),
                    m_amountPerLevel = upgrade.Requirements.Where(r => r.itemName == name).Sum(r => r.amount)
                })
                .Where(r => r.m_resItem != null).ToArray();
        }

        private static void Patch_ZNetSceneAwake(ZNetScene __instance)
        {
            foreach (GameObject prefab in ZnetOnlyPrefabs.Concat(ObjectDBPrefabs).Concat(BuildPiece.registeredPieces.Select(p => p.Prefab)))
                if (!__instance.m_prefabs.Contains(prefab)) __instance.m_prefabs.Add(prefab);
        }

        private static void Patch_ObjectDBAwake(ObjectDB __instance)
        {
            foreach (GameObject prefab in ObjectDBPrefabs)
                if (!__instance.m_items.Contains(prefab)) __instance.m_items.Add(prefab);
            __instance.UpdateRegisters();
            foreach (Item item in Item.registeredItems) __instance.m_recipes.AddRange(item.BuildRecipes(__instance));
            StatusEffectManager.Apply(__instance);
            BuildPiece.Apply(__instance);
            __instance.UpdateRegisters();
        }
    }

    public static class StatusEffectManager
    {
        private static readonly List<(CustomSE effect, string prefab)> targets = new();

        public enum EffectType
        {
            Equip,
            Set,
            Consume
        }

        public class CustomSE
        {
            public readonly StatusEffect Effect;
            public EffectType Type;

            public CustomSE(string customEffectName)
            {
                Effect = ScriptableObject.CreateInstance<StatusEffect>();
                Effect.name = customEffectName;
            }

            public void AddSEToPrefab(CustomSE customSE, string prefabName) => targets.Add((customSE, prefabName));
        }

        internal static void Apply(ObjectDB db)
        {
            foreach ((CustomSE effect, string prefabName) in targets)
            {
                if (!db.m_StatusEffects.Contains(effect.Effect)) db.m_StatusEffects.Add(effect.Effect);
                ItemDrop.ItemData.SharedData shared = db.GetItemPrefab(prefabName)?.GetComponent<ItemDrop>().m_itemData.m_shared;
                if (shared == null) continue;
                // A Consume effect is added to the database but put on no item here.
                // StatusEffectManager sets it as the item's consume status effect.
                if (effect.Type == EffectType.Equip) shared.m_equipStatusEffect = effect.Effect;
                else if (effect.Type == EffectType.Set) shared.m_setStatusEffect = effect.Effect;
            }
        }
    }
}
