using HarmonyLib;
using UnityEngine;

namespace Vikings_Summoner
{
    internal static class SummonerHp
    {
        // Base HP grows by a configured percentage for every level above the first.
        internal static float CalculateFinalHp(SummonerRegistry.SummonDef def, int level)
        {
            float baseHp = Mathf.Max(1f, def.BaseHpCE.Value);
            float percentPerStar = Mathf.Max(0f, def.HpPercentPerStarCE.Value);
            int stars = Mathf.Max(0, level - 1);
            return Mathf.Max(1f, baseHp * (1f + stars * (percentPerStar / 100f)));
        }
    }

    // HP recalculation for summons after SetupMaxHealth runs.
    [HarmonyPatch(typeof(Character), nameof(Character.SetupMaxHealth))]
    internal static class Character_SetupMaxHealth_SummonHp_Patch
    {
        // Stores live HP ratio so we can rescale HP without healing damaged summons.
        private readonly struct State
        {
            internal readonly float OldMaxHealth;
            internal readonly float OldHealth;

            internal State(float oldMaxHealth, float oldHealth)
            {
                OldMaxHealth = oldMaxHealth;
                OldHealth = oldHealth;
            }
        }

        // Cache the previous HP values so the postfix can preserve ratio for wounded summons.
        private static void Prefix(Character __instance, out State __state)
        {
            // A null instance gets a default state. The postfix returns early for null anyway.
            __state = __instance == null
                ? default
                : new State(__instance.GetMaxHealth(), __instance.GetHealth());
        }

        private static void Postfix(Character __instance, State __state)
        {
            if (__instance == null)
                return;

            // Only custom summons carrying marker are touched by this patch.
            if (!__instance.TryGetComponent<SummonerMarker>(out _))
                return;

            var prefabName = Utils.GetPrefabName(__instance.gameObject);
            if (!SummonerRegistry.TryGet(prefabName, out var def) || def == null)
                return;

            int level = Mathf.Max(1, __instance.GetLevel());
            float finalHp = SummonerHp.CalculateFinalHp(def, level);

            // Flooring at 1 keeps the ratio below from dividing by zero.
            float oldMax = Mathf.Max(1f, __state.OldMaxHealth);
            float oldHealth = Mathf.Max(0f, __state.OldHealth);

            // Always snap to calculated source HP, then decide heal policy below.
            bool wasFull = oldHealth >= (oldMax - 0.01f);
            // Example: 40 of 80 HP gives a ratio of 0.5, so a new max of 200 sets health to 100.
            float ratio = Mathf.Clamp01(oldHealth / oldMax);

            __instance.SetMaxHealth(finalHp);

            if (wasFull)
            {
                // Newly summoned or fully-restored summons always start at new full HP.
                __instance.SetHealth(finalHp);
            }
            else
            {
                // Preserve missing-HP damage ratio on relevel (e.g., x7 -> x1).
                __instance.SetHealth(Mathf.Clamp(finalHp * ratio, 0f, finalHp));
            }
        }
    }
}
