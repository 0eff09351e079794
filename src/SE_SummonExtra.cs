/*
 * Three summon-extra status effects act as tiers. While one is active on a humanoid, it grants
 * extra summon slots, raises the summon health cost by a percentage and cuts a player's maximum
 * health, each amount read from the plugin's config for the highest tier present. The Harmony
 * patches below apply the penalty inside Character.GetMaxHealth, cut current health down when one
 * of these effects is set up, and skip the health bar flash for the local player while any tier is
 * active. Character overloads only forward to the Humanoid ones, so non-humanoids always get zero
 * bonuses.
 */
using UnityEngine;
using HarmonyLib;

namespace Vikings_Summoner
{
    internal static class SE_SummonExtra
    {
        internal const string EffectName01 = "SE_Summon_extra_01";
        internal const string EffectName02 = "SE_Summon_extra_02";
        internal const string EffectName03 = "SE_Summon_extra_03";
        /// <summary>
        /// Computed once at type initialisation; all checks below compare these ints rather than
        /// effect names.
        /// </summary>
        private static readonly int SummonExtraHash01 = StringExtensionMethods.GetStableHashCode(EffectName01);
        private static readonly int SummonExtraHash02 = StringExtensionMethods.GetStableHashCode(EffectName02);
        private static readonly int SummonExtraHash03 = StringExtensionMethods.GetStableHashCode(EffectName03);

        internal static bool IsSummonExtraEffect(StatusEffect effect)
        {
            if (effect == null)
                return false;

            int hash = effect.NameHash();
            return hash == SummonExtraHash01 || hash == SummonExtraHash02 || hash == SummonExtraHash03;
        }

        internal static bool HasSummonExtraEffect(Character owner)
        {
            if (!(owner is Humanoid h))
                return false;

            return HasSummonExtraEffect(h);
        }

        internal static bool HasSummonExtraEffect(Humanoid owner)
        {
            if (owner == null)
                return false;

            var seman = owner.m_seman;
            if (seman == null)
                return false;

            if (seman.HaveStatusEffect(SummonExtraHash01)) return true;
            if (seman.HaveStatusEffect(SummonExtraHash02)) return true;
            if (seman.HaveStatusEffect(SummonExtraHash03)) return true;
            return false;
        }

        internal static int GetExtraMaxSummons(Character owner)
        {
            if (!(owner is Humanoid h))
                return 0;

            return GetExtraMaxSummons(h);
        }

        internal static int GetExtraMaxSummons(Humanoid owner)
        {
            if (owner == null)
                return 0;

            var seman = owner.m_seman;
            if (seman == null)
                return 0;

            // Tiers are checked from III down to I, so when several are active only the highest
            // one's config counts. Negative config values are clamped to 0, so a tier can never
            // lower the base.
            if (seman.HaveStatusEffect(SummonExtraHash03))
                return Mathf.Max(0, Vikings_SummonerPlugin.CE_GrimoireIIIExtraMaxSummons.Value);
            if (seman.HaveStatusEffect(SummonExtraHash02))
                return Mathf.Max(0, Vikings_SummonerPlugin.CE_GrimoireIIExtraMaxSummons.Value);
            if (seman.HaveStatusEffect(SummonExtraHash01))
                return Mathf.Max(0, Vikings_SummonerPlugin.CE_GrimoireIExtraMaxSummons.Value);

            return 0;
        }

        internal static int ApplyExtraMaxSummons(Character owner, int baseMaxInstances)
        {
            // Both the base and the final total are floored at 1, so a summon always keeps at
            // least one slot. For example, base 0 becomes 1, and with tier II granting 2 extra the
            // cap is 3.
            int safeBase = Mathf.Max(1, baseMaxInstances);
            int extra = GetExtraMaxSummons(owner);
            return Mathf.Max(1, safeBase + extra);
        }

        internal static int ApplyExtraMaxSummons(Humanoid owner, int baseMaxInstances)
        {
            int safeBase = Mathf.Max(1, baseMaxInstances);
            int extra = GetExtraMaxSummons(owner);
            return Mathf.Max(1, safeBase + extra);
        }

        internal static float GetSummonHealthCostPercentBonus(Character owner)
        {
            if (!(owner is Humanoid h))
                return 0f;

            return GetSummonHealthCostPercentBonus(h);
        }

        internal static float GetSummonHealthCostPercentBonus(Humanoid owner)
        {
            if (owner == null)
                return 0f;

            var seman = owner.m_seman;
            if (seman == null)
                return 0f;

            // Same III-first priority as the slot bonus; a value like 25 means a quarter more
            // cost.
            if (seman.HaveStatusEffect(SummonExtraHash03))
                return Mathf.Max(0f, Vikings_SummonerPlugin.CE_GrimoireIIISummonHealthCostBonusPercent.Value);
            if (seman.HaveStatusEffect(SummonExtraHash02))
                return Mathf.Max(0f, Vikings_SummonerPlugin.CE_GrimoireIISummonHealthCostBonusPercent.Value);
            if (seman.HaveStatusEffect(SummonExtraHash01))
                return Mathf.Max(0f, Vikings_SummonerPlugin.CE_GrimoireISummonHealthCostBonusPercent.Value);

            return 0f;
        }

        internal static float GetSummonHealthCostMultiplier(Character owner)
        {
            float pct = GetSummonHealthCostPercentBonus(owner);
            // Converts percent to factor: a 25 bonus gives 1.25, and no tier gives exactly 1.
            return 1f + (pct / 100f);
        }

        internal static float GetSummonHealthCostMultiplier(Humanoid owner)
        {
            float pct = GetSummonHealthCostPercentBonus(owner);
            return 1f + (pct / 100f);
        }

        internal static float ApplySummonHealthCostMultiplier(Character owner, float baseCost)
        {
            // Zero or negative costs return 0 without reading any status effects. Otherwise, for
            // example, cost 20 with a 25% bonus returns 25.
            if (baseCost <= 0f)
                return 0f;

            float multiplier = GetSummonHealthCostMultiplier(owner);
            return baseCost * multiplier;
        }

        internal static float ApplySummonHealthCostMultiplier(Humanoid owner, float baseCost)
        {
            if (baseCost <= 0f)
                return 0f;

            float multiplier = GetSummonHealthCostMultiplier(owner);
            return baseCost * multiplier;
        }

        internal static float GetPlayerMaxHealthPenaltyPercent(Character owner)
        {
            if (!(owner is Humanoid h))
                return 0f;

            return GetPlayerMaxHealthPenaltyPercent(h);
        }

        internal static float GetPlayerMaxHealthPenaltyPercent(Humanoid owner)
        {
            if (owner == null)
                return 0f;

            var seman = owner.m_seman;
            if (seman == null)
                return 0f;

            if (seman.HaveStatusEffect(SummonExtraHash03))
                return Mathf.Max(0f, Vikings_SummonerPlugin.CE_GrimoireIIIPlayerMaxHealthPenaltyPercent.Value);
            if (seman.HaveStatusEffect(SummonExtraHash02))
                return Mathf.Max(0f, Vikings_SummonerPlugin.CE_GrimoireIIPlayerMaxHealthPenaltyPercent.Value);
            if (seman.HaveStatusEffect(SummonExtraHash01))
                return Mathf.Max(0f, Vikings_SummonerPlugin.CE_GrimoireIPlayerMaxHealthPenaltyPercent.Value);

            return 0f;
        }

        internal static float ApplyPlayerMaxHealthPenalty(Character owner, float baseMaxHealth)
        {
            // Values of 1 or less pass through untouched, so a tiny pool is never shrunk further.
            if (baseMaxHealth <= 1f)
                return baseMaxHealth;

            // The penalty is capped at 90%, so at least a tenth of max health remains. For
            // example, 150 health with a 40% penalty returns 90, and a config of 95 acts as 90.
            float penalty = Mathf.Clamp(GetPlayerMaxHealthPenaltyPercent(owner), 0f, 90f);
            if (penalty <= 0f)
                return baseMaxHealth;

            // Floored at 1, so the player never gets a maximum below one.
            return Mathf.Max(1f, baseMaxHealth * (1f - (penalty / 100f)));
        }

        /// <summary>
        /// Skips non-players and players this machine does not own. GetMaxHealth here already
        /// returns the penalised value through the patch below, so current health above it is cut
        /// down to that cap.
        /// </summary>
        internal static void ClampPlayerHealthToPenaltyMax(Character owner)
        {
            if (owner == null)
                return;
            if (!owner.IsPlayer())
                return;
            if (!owner.IsOwner())
                return;

            float maxHealth = owner.GetMaxHealth();
            if (owner.GetHealth() > maxHealth)
                owner.SetHealth(maxHealth);
        }
    }

    [HarmonyPatch(typeof(Character), "GetMaxHealth")]
    internal static class Patch_Character_GetMaxHealth_SummonExtraPenalty
    {
        /// <summary>
        /// Non-player characters, summons included, keep their unmodified max health.
        /// </summary>
        private static void Postfix(Character __instance, ref float __result)
        {
            if (__instance == null)
                return;
            if (!__instance.IsPlayer())
                return;

            __result = SE_SummonExtra.ApplyPlayerMaxHealthPenalty(__instance, __result);
        }
    }

    [HarmonyPatch(typeof(StatusEffect), "Setup")]
    internal static class Patch_StatusEffect_Setup_SummonExtraHealthClamp
    {
        private static void Postfix(StatusEffect __instance, Character character)
        {
            // Runs when one of the three tiers is set up on a character, so current health is cut
            // to the newly penalised maximum right away.
            if (!SE_SummonExtra.IsSummonExtraEffect(__instance))
                return;
            SE_SummonExtra.ClampPlayerHealthToPenaltyMax(character);
        }
    }

    [HarmonyPatch(typeof(Hud), "FlashHealthBar")]
    internal static class Patch_Hud_FlashHealthBar_SummonExtra
    {
        private static bool Prefix()
        {
            // With no local player the flash runs normally; otherwise it is skipped whenever the
            // local player has any tier active.
            Player local = Player.m_localPlayer;
            if (local == null)
                return true;

            return !SE_SummonExtra.HasSummonExtraEffect(local);
        }
    }
}
