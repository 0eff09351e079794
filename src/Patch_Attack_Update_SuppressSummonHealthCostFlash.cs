/*
 * Around each Attack.Update call, the prefix opens the flash-suppression window for a player's
 * summon weapon attack, and the postfix counts the window down after every call, summon or not.
 */
using HarmonyLib;

namespace Vikings_Summoner
{
    [HarmonyPatch(typeof(Attack), "Update")]
    internal static class Patch_Attack_Update_SuppressSummonHealthCostFlash
    {
        private static void Prefix(Attack __instance)
        {
            if (!VS_SummonHealthCostFlashSuppressor.IsSummonAttack(__instance))
            {
                return;
            }

            VS_SummonHealthCostFlashSuppressor.Mark();
        }

        private static void Postfix()
        {
            VS_SummonHealthCostFlashSuppressor.Tick();
        }
    }
}
