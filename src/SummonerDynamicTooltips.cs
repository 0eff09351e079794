/*
 * Binds config values to localized tooltip text. Register subscribes Setup to the localizer's
 * completion event once. Setup then attaches placeholders for each of the three grimoire tooltips
 * and for each summon's totem description. These placeholders are the extra summons, summon health
 * cost, player max health penalty, and totem lifetime and upgrade values. A separate Harmony
 * postfix on ItemData.GetTooltip swaps the vanilla "Uses health" label for a custom summon-cost
 * key, but only for the listed staffs and every summon totem.
 */
using System;
using System.Collections.Generic;
using BepInEx.Configuration;
using HarmonyLib;
using UnityEngine;

namespace Vikings_Summoner;

internal static class SummonerDynamicTooltips
{
    /// <summary>
    /// Guards against subscribing Setup more than once, which would run it on every duplicate
    /// subscription.
    /// </summary>
    private static bool _handlerRegistered;
    /// <summary>
    /// Setup may fire on every localization completion; this flag keeps each placeholder from being
    /// added a second time.
    /// </summary>
    private static bool _placeholdersRegistered;

    internal static void Register()
    {
        if (_handlerRegistered) return;
        _handlerRegistered = true;

        LocalizationManager.Localizer.OnLocalizationComplete += Setup;
    }

    private static void Setup()
    {
        if (_placeholdersRegistered) return;
        _placeholdersRegistered = true;

        LocalizationManager.Localizer.AddPlaceholder(
            "se_book_grimoire_extra_01_tooltip", "extra",
            Vikings_SummonerPlugin.CE_GrimoireIExtraMaxSummons);
        // The "0.#" format keeps at most one decimal, so 12.5 shows "12.5", 12.46 shows "12.5" and
        // 10 shows "10".
        LocalizationManager.Localizer.AddPlaceholder(
            "se_book_grimoire_extra_01_tooltip", "cost",
            Vikings_SummonerPlugin.CE_GrimoireISummonHealthCostBonusPercent,
            value => value.ToString("0.#"));
        LocalizationManager.Localizer.AddPlaceholder(
            "se_book_grimoire_extra_01_tooltip", "penalty",
            Vikings_SummonerPlugin.CE_GrimoireIPlayerMaxHealthPenaltyPercent,
            value => value.ToString("0.#"));

        LocalizationManager.Localizer.AddPlaceholder(
            "se_book_grimoire_extra_02_tooltip", "extra",
            Vikings_SummonerPlugin.CE_GrimoireIIExtraMaxSummons);
        LocalizationManager.Localizer.AddPlaceholder(
            "se_book_grimoire_extra_02_tooltip", "cost",
            Vikings_SummonerPlugin.CE_GrimoireIISummonHealthCostBonusPercent,
            value => value.ToString("0.#"));
        LocalizationManager.Localizer.AddPlaceholder(
            "se_book_grimoire_extra_02_tooltip", "penalty",
            Vikings_SummonerPlugin.CE_GrimoireIIPlayerMaxHealthPenaltyPercent,
            value => value.ToString("0.#"));

        LocalizationManager.Localizer.AddPlaceholder(
            "se_book_grimoire_extra_03_tooltip", "extra",
            Vikings_SummonerPlugin.CE_GrimoireIIIExtraMaxSummons);
        LocalizationManager.Localizer.AddPlaceholder(
            "se_book_grimoire_extra_03_tooltip", "cost",
            Vikings_SummonerPlugin.CE_GrimoireIIISummonHealthCostBonusPercent,
            value => value.ToString("0.#"));
        LocalizationManager.Localizer.AddPlaceholder(
            "se_book_grimoire_extra_03_tooltip", "penalty",
            Vikings_SummonerPlugin.CE_GrimoireIIIPlayerMaxHealthPenaltyPercent,
            value => value.ToString("0.#"));

        // Uses the registry entry for each spec's prefab to reach that summon's lifetime and
        // upgrade config entries.
        foreach (SummonSpec spec in SummonSpec.All)
        {
            SummonerRegistry.SummonDef def = SummonerRegistry.Get(spec.Prefab);
            AddTotemPlaceholders(spec.TotemDescriptionToken, def.LifetimeCE, def.LifetimeUpgradeTotemCE);
        }
    }

    /// <summary>
    /// Either entry may be null, and then its placeholder is not added, so that token stays as
    /// written in the translation.
    /// </summary>
    private static void AddTotemPlaceholders(string token, ConfigEntry<float>? lifetime, ConfigEntry<float>? upgrade)
    {
        if (lifetime != null)
        {
            // The lifetime is clamped to at least 0.01 before formatting; a configured -5 becomes
            // 0.01, which "0.#" renders as "0".
            LocalizationManager.Localizer.AddPlaceholder(
                token, "lifetime", lifetime,
                value => Mathf.Max(value, 0.01f).ToString("0.#"));
        }

        if (upgrade != null)
        {
            // A negative upgrade value is shown as 0; for example, -3 renders "0".
            LocalizationManager.Localizer.AddPlaceholder(
                token, "upgrade", upgrade,
                value => Mathf.Max(value, 0f).ToString("0.#"));
        }
    }
}

// Localized vanilla tooltips don't expose any template variables, so the cost line is relabeled at the
// response point: for the inventory staffs and every summon's totem the engine's
// "Uses health" token is swapped for our own "Summon cost" key.
[HarmonyPatch(typeof(ItemDrop.ItemData), nameof(ItemDrop.ItemData.GetTooltip),
    typeof(ItemDrop.ItemData), typeof(int), typeof(bool), typeof(float), typeof(int), typeof(bool))]
internal static class ItemData_GetTooltip_HealthCostLabel_Patch
{
    private const string VanillaToken = "$item_healthuse:";
    private const string CustomToken = "$vs_summon_health_cost:";

    /// <summary>
    /// Built once when the patch class is first used; the HashSet drops duplicate totem prefab
    /// names.
    /// </summary>
    private static readonly HashSet<string> Prefabs = BuildPrefabs();

    private static HashSet<string> BuildPrefabs()
    {
        HashSet<string> set = new HashSet<string>
        {
            "RD_inv_staff_meadows",
            "RD_inv_staff_bforest",
            "RD_inv_staff_swamp",
            "RD_inv_staff_mountain",
            "RD_inv_staff_plains",
            "RD_inv_staff_mistlands",
            "RD_inv_staff_ashlands"
        };

        foreach (SummonSpec spec in SummonSpec.All)
            set.Add(spec.TotemPrefab);

        return set;
    }

    private static void Postfix(ItemDrop.ItemData item, ref string __result)
    {
        // Skips items without a drop prefab and empty tooltips, leaving the vanilla result
        // unchanged.
        if (item == null || item.m_dropPrefab == null || string.IsNullOrEmpty(__result)) return;

        // The lookup uses the name returned by Utils.GetPrefabName, not the raw instance name, so
        // it matches the entries in the set.
        string prefabName = Utils.GetPrefabName(item.m_dropPrefab.name);
        if (!Prefabs.Contains(prefabName)) return;

        // Replaces every occurrence of the token with the custom key, which the localization pass
        // then resolves to the "Summon cost" text.
        __result = __result.Replace(VanillaToken, CustomToken);
    }
}
