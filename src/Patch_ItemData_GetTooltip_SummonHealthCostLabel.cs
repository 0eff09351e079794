/*
 * Postfix on the item tooltip builder. For the summoner staffs and totems listed here, it swaps
 * the vanilla health-use label token in the finished tooltip text for the mod's own summon health
 * cost token. Items with no drop prefab, empty tooltips and unlisted prefabs keep their text
 * unchanged.
 */
using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;

namespace Vikings_Summoner
{
    /// <summary>
    /// <c>item_healthuse</c> is the vanilla label; summon tooltips use the mod wording instead.
    /// </summary>
    [HarmonyPatch(typeof(ItemDrop.ItemData), nameof(ItemDrop.ItemData.GetTooltip), new[] {
        typeof(ItemDrop.ItemData),
        typeof(int),
        typeof(bool),
        typeof(float),
        typeof(int),
        typeof(bool)
    })]
    internal static class Patch_ItemData_GetTooltip_SummonHealthCostLabel
    {
        private const string VanillaToken = "$item_healthuse:";
        private const string CustomToken = "$vs_summon_health_cost:";

        // Exact, case-sensitive prefab names. A new staff or totem must be added here, or its
        // tooltip keeps the vanilla label.
        private static readonly HashSet<string> Prefabs = new HashSet<string>
        {
            "RD_inv_staff_meadows",
            "RD_inv_staff_bforest",
            "RD_inv_staff_swamp",
            "RD_inv_staff_mountain",
            "RD_inv_staff_plains",
            "RD_inv_staff_mistlands",
            "RD_inv_staff_ashlands",

            "RD_totem_inv_meadows",
            "RD_totem_inv_bforest",
            "RD_totem_inv_bforest_ghost",
            "RD_totem_inv_swamp",
            "RD_totem_inv_mountain",
            "RD_totem_inv_mountain_valkyrie",
            "RD_totem_inv_plains",
            "RD_totem_inv_plains_bear",
            "RD_totem_inv_mistlands",
            "RD_totem_inv_ashlands",
            "RD_totem_inv_ashlands_mage"
        };

        private static void Postfix(ItemDrop.ItemData item, ref string __result)
        {
            if (item == null)
            {
                return;
            }

            if (item.m_dropPrefab == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(__result))
            {
                return;
            }

            // Reduces the drop prefab's object name to its prefab name before the set lookup.
            string prefabName = Utils.GetPrefabName(item.m_dropPrefab.name);
            if (!Prefabs.Contains(prefabName))
            {
                return;
            }

            // Replace changes every occurrence. The colon is part of both tokens, so only the
            // label key is rewritten, not a longer key that merely starts the same way.
            __result = __result.Replace(VanillaToken, CustomToken);
        }
    }
}
