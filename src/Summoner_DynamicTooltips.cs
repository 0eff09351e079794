/*
 * Feeds config values into localized tooltip text. Once localization completes, each grimoire
 * tier's tooltip gets its extra-slot count, health cost bonus and max-health penalty, and each
 * totem description gets its summon lifetime and lifetime upgrade values. Register only subscribes
 * a handler; the placeholders themselves are added in Setup, and two flags limit each step to a
 * single run. Placeholder names such as "extra", "cost", "penalty", "lifetime" and "upgrade" must
 * match the placeholder names used in the translation text for that key.
 */
using BepInEx.Configuration;
using LocalizationManager;
using UnityEngine;

namespace Vikings_Summoner
{
    internal static class Summoner_DynamicTooltips
    {
        /// <summary>
        /// Guards against subscribing Setup twice if Register is called again.
        /// </summary>
        private static bool _handlerRegistered = false;
        /// <summary>
        /// Set on the first Setup run; any later localization-complete event returns early without
        /// adding placeholders again.
        /// </summary>
        private static bool _placeholdersRegistered = false;

        internal static void Register()
        {
            if (_handlerRegistered)
                return;

            _handlerRegistered = true;
            // Placeholders are attached only after the Localizer has finished loading text, not at
            // subscription time.
            Localizer.OnLocalizationComplete += Setup;
        }

        private static void Setup()
        {
            if (_placeholdersRegistered)
                return;

            // The flag is set before any AddPlaceholder call, so even if one of them throws, later
            // events will not retry.
            _placeholdersRegistered = true;

            // Special item - Summoner's Grimoire I
            Localizer.AddPlaceholder(
                "se_book_grimoire_extra_01_tooltip",
                "extra",
                Vikings_SummonerPlugin.CE_GrimoireIExtraMaxSummons,
                null
            );
            // The slot count above passes no converter, but the percentages use "0.#", which
            // prints at most one decimal and drops a trailing zero: 12.5 shows as "12.5", 10 as
            // "10", and 33.33 as "33.3".
            Localizer.AddPlaceholder(
                "se_book_grimoire_extra_01_tooltip",
                "cost",
                Vikings_SummonerPlugin.CE_GrimoireISummonHealthCostBonusPercent,
                (float value) =>
                    value.ToString("0.#")
            );
            // Shows the configured percent as entered. The 0 floor and 90 cap in SE_SummonExtra
            // apply only when the penalty takes effect, not here.
            Localizer.AddPlaceholder(
                "se_book_grimoire_extra_01_tooltip",
                "penalty",
                Vikings_SummonerPlugin.CE_GrimoireIPlayerMaxHealthPenaltyPercent,
                (float value) =>
                    value.ToString("0.#")
            );

            // Special item - Summoner's Grimoire II
            Localizer.AddPlaceholder(
                "se_book_grimoire_extra_02_tooltip",
                "extra",
                Vikings_SummonerPlugin.CE_GrimoireIIExtraMaxSummons,
                null
            );
            Localizer.AddPlaceholder(
                "se_book_grimoire_extra_02_tooltip",
                "cost",
                Vikings_SummonerPlugin.CE_GrimoireIISummonHealthCostBonusPercent,
                (float value) =>
                    value.ToString("0.#")
            );
            Localizer.AddPlaceholder(
                "se_book_grimoire_extra_02_tooltip",
                "penalty",
                Vikings_SummonerPlugin.CE_GrimoireIIPlayerMaxHealthPenaltyPercent,
                (float value) =>
                    value.ToString("0.#")
            );

            // Special item - Summoner's Grimoire III
            Localizer.AddPlaceholder(
                "se_book_grimoire_extra_03_tooltip",
                "extra",
                Vikings_SummonerPlugin.CE_GrimoireIIIExtraMaxSummons,
                null
            );
            Localizer.AddPlaceholder(
                "se_book_grimoire_extra_03_tooltip",
                "cost",
                Vikings_SummonerPlugin.CE_GrimoireIIISummonHealthCostBonusPercent,
                (float value) =>
                    value.ToString("0.#")
            );
            // SE_SummonExtra checks tier III first, but this tooltip lists only tier III's own
            // configured values, not a sum with lower tiers.
            Localizer.AddPlaceholder(
                "se_book_grimoire_extra_03_tooltip",
                "penalty",
                Vikings_SummonerPlugin.CE_GrimoireIIIPlayerMaxHealthPenaltyPercent,
                (float value) =>
                    value.ToString("0.#")
            );

            // Meadows totem

            AddTotemPlaceholders(
                "item_RD_totem_inv_meadows_description",
                Vikings_SummonerPlugin.CE_Lifetime_RD_inv_skeleton_meadows,
                Vikings_SummonerPlugin.CE_LifetimeUpgradeTotem_RD_totem_inv_meadows
            );

            // Black forest totem

            AddTotemPlaceholders(
                "item_RD_totem_inv_bforest_description",
                Vikings_SummonerPlugin.CE_Lifetime_RD_inv_skeleton_bforest,
                Vikings_SummonerPlugin.CE_LifetimeUpgradeTotem_RD_totem_inv_bforest
            );

            // Black forest ghost totem

            AddTotemPlaceholders(
                "item_RD_totem_inv_bforest_ghost_description",
                Vikings_SummonerPlugin.CE_Lifetime_RD_inv_ghost_bforest,
                Vikings_SummonerPlugin.CE_LifetimeUpgradeTotem_RD_totem_inv_bforest_ghost
            );

            // Swamp totem

            AddTotemPlaceholders(
                "item_RD_totem_inv_swamp_description",
                Vikings_SummonerPlugin.CE_Lifetime_RD_inv_draugr_swamp,
                Vikings_SummonerPlugin.CE_LifetimeUpgradeTotem_RD_totem_inv_swamp
            );

            // Mountain totem

            AddTotemPlaceholders(
                "item_RD_totem_inv_mountain_description",
                Vikings_SummonerPlugin.CE_Lifetime_RD_inv_draugr_mountain,
                Vikings_SummonerPlugin.CE_LifetimeUpgradeTotem_RD_totem_inv_mountain
            );

            // Mountain valkyrie totem

            AddTotemPlaceholders(
                "item_RD_totem_inv_mountain_valkyrie_description",
                Vikings_SummonerPlugin.CE_Lifetime_RD_inv_valkyrie_mountain,
                Vikings_SummonerPlugin.CE_LifetimeUpgradeTotem_RD_totem_inv_mountain_valkyrie
            );

            // Plains totem

            AddTotemPlaceholders(
                "item_RD_totem_inv_plains_description",
                Vikings_SummonerPlugin.CE_Lifetime_RD_inv_skeleton_plains,
                Vikings_SummonerPlugin.CE_LifetimeUpgradeTotem_RD_totem_inv_plains
            );

            // Plains bear totem

            AddTotemPlaceholders(
                "item_RD_totem_inv_plains_bear_description",
                Vikings_SummonerPlugin.CE_Lifetime_RD_inv_unbjorn_plains,
                Vikings_SummonerPlugin.CE_LifetimeUpgradeTotem_RD_totem_inv_plains_bear
            );

            // Mistlands totem

            AddTotemPlaceholders(
                "item_RD_totem_inv_mistlands_description",
                Vikings_SummonerPlugin.CE_Lifetime_RD_inv_skeleton_mistlands,
                Vikings_SummonerPlugin.CE_LifetimeUpgradeTotem_RD_totem_inv_mistlands
            );

            // Ashlands totem

            AddTotemPlaceholders(
                "item_RD_totem_inv_ashlands_description",
                Vikings_SummonerPlugin.CE_Lifetime_RD_inv_skeleton_ashlands,
                Vikings_SummonerPlugin.CE_LifetimeUpgradeTotem_RD_totem_inv_ashlands
            );

            // Ashlands mage totem

            AddTotemPlaceholders(
                "item_RD_totem_inv_ashlands_mage_description",
                Vikings_SummonerPlugin.CE_Lifetime_RD_inv_skeleton_mage_ashlands,
                Vikings_SummonerPlugin.CE_LifetimeUpgradeTotem_RD_totem_inv_ashlands_mage
            );
        }

        /// <summary>
        /// Adds the lifetime and upgrade placeholders for one totem description key. A null config
        /// entry simply leaves its placeholder unregistered.
        /// </summary>
        private static void AddTotemPlaceholders(
            string token,
            ConfigEntry<float> lifetime,
            ConfigEntry<float> upgrade)
        {
            // Each entry is checked separately, so a totem with only a lifetime entry still gets
            // that placeholder.
            if (lifetime != null)
            {
                // Lifetime is floored at 0.01 before formatting, so a negative value reads as "0"
                // rather than with a minus sign. For example, -5 becomes 0.01, printed as "0",
                // while 120 prints "120".
                Localizer.AddPlaceholder(
                    token,
                    "lifetime",
                    lifetime,
                    (float value) =>
                        Mathf.Max(value, 0.01f).ToString("0.#")
                );
            }

            if (upgrade != null)
            {
                // The upgrade value is floored at 0 instead, so negatives print "0" and 2.5 prints
                // "2.5".
                Localizer.AddPlaceholder(
                    token,
                    "upgrade",
                    upgrade,
                    (float value) =>
                        Mathf.Max(value, 0.0f).ToString("0.#")
                );
            }
        }
    }
}
