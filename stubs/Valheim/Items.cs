// Stand-in for Valheim's items and crafting: ItemDrop with ItemData/SharedData and the tooltip, Inventory,
// ObjectDB (items, recipes, status effects), Recipe, Piece, PieceTable, CraftingStation, StationExtension,
// and EffectList (effects print as they play).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public class ItemDrop : MonoBehaviour
{
    public ItemData m_itemData = new();

    private void Awake()
    {
        m_itemData.m_dropPrefab = ObjectDB.instance ? ObjectDB.instance.GetItemPrefab(Utils.GetPrefabName(gameObject)) : null;
    }

    [Serializable]
    public class ItemData
    {
        public enum ItemType
        {
            None,
            Material,
            Consumable,
            OneHandedWeapon,
            Bow,
            Shield,
            Helmet,
            Chest,
            Legs,
            Trophy,
            TwoHandedWeapon,
            Shoulder,
            Utility,
            Tool
        }

        public int m_stack = 1;
        public int m_quality = 1;
        public bool m_equipped;
        public SharedData m_shared = new();
        [NonSerialized] public GameObject m_dropPrefab;

        public ItemData Clone() => (ItemData)MemberwiseClone();

        public bool IsWeapon() => m_shared.m_itemType is ItemType.OneHandedWeapon or ItemType.TwoHandedWeapon or ItemType.Bow;


        /// <summary>The tooltip text, with $ tokens for the caller to localize.</summary>
        public static string GetTooltip(ItemData item, int qualityLevel, bool crafting, float worldLevel, int stackOverride, bool showQuality)
        {
            var sb = new StringBuilder();
            // This tooltip has fewer lines than the game's own: only the description, quality,
            // weight, eitr and health use, and the equip effect. It has no durability, damage,
            // armor, value or teleport lines.
            sb.Append(item.m_shared.m_description);
            sb.Append("\n");
            if (item.m_shared.m_maxQuality > 1) sb.Append("\n$item_quality: <color=orange>" + qualityLevel + "</color>");
            sb.Append("\n$item_weight: <color=orange>" + Format(item.m_shared.m_weight) + "</color>");
            Attack attack = item.m_shared.m_attack;
            if (attack.m_attackEitr > 0f) sb.Append("\n$item_eitruse: <color=orange>" + Format(attack.m_attackEitr) + "</color>");
            if (attack.m_attackHealth > 0f) sb.Append("\n$item_healthuse: <color=orange>" + Format(attack.m_attackHealth) + "</color>");
            if (attack.m_attackHealthPercentage > 0f)
                sb.Append("\n$item_healthuse: <color=orange>" + Format(attack.m_attackHealthPercentage) + " %</color>");
            if (item.m_shared.m_equipStatusEffect)
                sb.Append("\n\n$item_equipeffect: " + item.m_shared.m_equipStatusEffect.m_name + "\n" + item.m_shared.m_equipStatusEffect.GetTooltipString());
            return sb.ToString();
        }

        private static string Format(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);

        [Serializable]
        public class SharedData
        {
            public string m_name = string.Empty;
            public string m_description = string.Empty;
            public ItemType m_itemType = ItemType.Material;
            public int m_maxStackSize = 1;
            public int m_maxQuality = 1;
            public float m_weight = 1f;
            public bool m_teleportable = true;
            public Skills.SkillType m_skillType;
            public Attack m_attack = new();
            public StatusEffect m_equipStatusEffect;
            public StatusEffect m_setStatusEffect;
            public string m_setName = string.Empty;
            public int m_setSize;
            public EffectList m_equipEffect = new();
            public PieceTable m_buildPieces;
        }
    }
}

/// <summary>
/// The game's Inventory is a grid of width by height slots and refuses items once it is full. This
/// one is a plain list with no slots and no size limit, so adding always succeeds.
/// </summary>
public class Inventory
{
    public string m_name;
    private readonly List<ItemDrop.ItemData> m_inventory = new();

    public Inventory(string name)
    {
        m_name = name;
    }

    public List<ItemDrop.ItemData> GetAllItems() => m_inventory;
    public bool ContainsItem(ItemDrop.ItemData item) => m_inventory.Contains(item);

    public ItemDrop.ItemData AddItem(GameObject prefab, int amount, int quality = 1)
    {
        ItemDrop.ItemData added = null;
        while (amount > 0)
        {
            ItemDrop.ItemData item = prefab.GetComponent<ItemDrop>().m_itemData.Clone();
            item.m_dropPrefab = prefab;
            item.m_quality = quality;
            item.m_equipped = false;
            item.m_stack = Mathf.Min(amount, item.m_shared.m_maxStackSize);
            amount -= item.m_stack;
            added = AddItem(item);
        }

        return added;
    }

    /// <summary>Adds the item, onto a stack of the same kind where there is room; returns the item that holds it.</summary>
    public ItemDrop.ItemData AddItem(ItemDrop.ItemData item)
    {
        ItemDrop.ItemData stack = m_inventory.Find(i => i.m_shared.m_name == item.m_shared.m_name && i.m_quality == item.m_quality &&
                                                      i.m_stack < i.m_shared.m_maxStackSize);
        if (stack != null && item.m_shared.m_maxStackSize > 1)
        {
            int moved = Mathf.Min(item.m_stack, stack.m_shared.m_maxStackSize - stack.m_stack);
            stack.m_stack += moved;
            item.m_stack -= moved;
        }

        if (item.m_stack <= 0) return stack;
        m_inventory.Add(item);
        return item;
    }

    public int CountItems(string name, int quality = -1) =>
        m_inventory.Where(i => i.m_shared.m_name == name && (quality < 0 || i.m_quality == quality)).Sum(i => i.m_stack);

    public void RemoveItem(ItemDrop.ItemData item, int amount)
    {
        item.m_stack -= amount;
        if (item.m_stack <= 0) m_inventory.Remove(item);
    }

    public void RemoveItem(string name, int amount)
    {
        foreach (ItemDrop.ItemData item in m_inventory.Where(i => i.m_shared.m_name == name).ToList())
        {
            int taken = Mathf.Min(item.m_stack, amount);
            RemoveItem(item, taken);
            amount -= taken;
            if (amount <= 0) break;
        }
    }

}

public class ObjectDB : MonoBehaviour
{
    public static ObjectDB instance;
    public List<GameObject> m_items = new();
    public List<Recipe> m_recipes = new();
    public List<StatusEffect> m_StatusEffects = new();
    private readonly Dictionary<int, GameObject> m_itemByHash = new();

    private void Awake()
    {
        instance = this;
        UpdateRegisters();
    }

    private void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    public void UpdateRegisters()
    {
        m_itemByHash.Clear();
        foreach (GameObject item in m_items)
        {
            if (!item) continue;
            m_itemByHash[item.name.GetStableHashCode()] = item;
            item.GetComponent<ItemDrop>().m_itemData.m_dropPrefab = item;
        }
    }

    public GameObject GetItemPrefab(string name) => GetItemPrefab(name.GetStableHashCode());
    public GameObject GetItemPrefab(int hash) => m_itemByHash.TryGetValue(hash, out GameObject item) ? item : null;
    public StatusEffect GetStatusEffect(int nameHash) => m_StatusEffects.Find(se => se && se.NameHash() == nameHash);

    public Recipe GetRecipe(ItemDrop.ItemData item) =>
        m_recipes.Find(r => r.m_enabled && r.m_item && r.m_item.m_itemData.m_shared.m_name == item.m_shared.m_name);
}

public class Recipe : ScriptableObject
{
    public ItemDrop m_item;
    public int m_amount = 1;
    public bool m_enabled = true;
    public CraftingStation m_craftingStation;
    public int m_minStationLevel = 1;
    public Piece.Requirement[] m_resources = Array.Empty<Piece.Requirement>();

    public int GetRequiredStationLevel(int quality) => Mathf.Max(1, m_minStationLevel) + quality - 1;
}

public class Piece : MonoBehaviour
{
    public enum PieceCategory
    {
        Misc = 0,
        Crafting = 1,
        Building = 2,
        Furniture = 3,
        Max = 4
    }

    public string m_name = string.Empty;
    public PieceCategory m_category;
    public CraftingStation m_craftingStation;
    public Requirement[] m_resources = Array.Empty<Requirement>();
    public bool m_enabled = true;

    [Serializable]
    public class Requirement
    {
        public ItemDrop m_resItem;
        public int m_amount = 1;
        public int m_amountPerLevel = 1;
        public bool m_recover = true;

        public int GetAmount(int qualityLevel) => qualityLevel <= 1 ? m_amount : (qualityLevel - 1) * m_amountPerLevel;
    }
}

public class PieceTable : MonoBehaviour
{
    public List<GameObject> m_pieces = new();
    public List<string> m_categoryLabels = new();
}

public class CraftingStation : MonoBehaviour
{
    private static readonly List<CraftingStation> s_allStations = new();
    public string m_name = string.Empty;
    public float m_rangeBuild = 20f;

    private void Awake() => s_allStations.Add(this);
    private void OnDestroy() => s_allStations.Remove(this);

    public int GetLevel() => 1 + StationExtension.GetExtensions(this).Count;

    public static CraftingStation GetCraftingStation(Vector3 point, string name) =>
        s_allStations.Where(s => s && s.m_name == name && Vector3.Distance(s.transform.position, point) <= s.m_rangeBuild)
            .OrderByDescending(s => s.GetLevel()).FirstOrDefault();
}

public class StationExtension : MonoBehaviour
{
    private static readonly List<StationExtension> s_allExtensions = new();
    public CraftingStation m_craftingStation;
    public float m_maxStationDistance = 5f;

    private void Awake() => s_allExtensions.Add(this);
    private void OnDestroy() => s_allExtensions.Remove(this);

    public static List<StationExtension> GetExtensions(CraftingStation station) =>
        s_allExtensions.Where(e => e && e.m_craftingStation && e.m_craftingStation.m_name == station.m_name &&
                                   Vector3.Distance(e.transform.position, station.transform.position) <= e.m_maxStationDistance)
            .GroupBy(e => Utils.GetPrefabName(e.gameObject)).Select(g => g.First()).ToList();
}

/// <summary>Effects to play at a point: each enabled prefab is made there for a moment, and printed.</summary>
[Serializable]
public class EffectList
{
    public EffectData[] m_effectPrefabs = Array.Empty<EffectData>();

    [Serializable]
    public class EffectData
    {
        public GameObject m_prefab;
        public bool m_enabled = true;
        public int m_variant = -1;
    }

    public bool HasEffects() => m_effectPrefabs != null && m_effectPrefabs.Any(e => e.m_enabled && e.m_prefab);

    public GameObject[] Create(Vector3 basePos, Quaternion baseRot, Transform baseParent = null, float scale = 1f, int variant = -1)
    {
        var made = new List<GameObject>();
        foreach (EffectData effect in m_effectPrefabs ?? Array.Empty<EffectData>())
        {
            if (!effect.m_enabled || !effect.m_prefab || (variant >= 0 && effect.m_variant >= 0 && effect.m_variant != variant)) continue;
            Output.Write($"{Session.Screen}effect {effect.m_prefab.name} at {basePos}");
            GameObject go = Object.Instantiate(effect.m_prefab, basePos, baseRot, baseParent);
            // This stub removes every effect object two seconds after it is made. The game's
            // EffectList.Create does not remove them; that is left to the effect prefabs
            // themselves.
            Object.Destroy(go, 2f);
            made.Add(go);
        }

        return made.ToArray();
    }
}
