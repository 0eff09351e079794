using HarmonyLib;

namespace Vikings_Summoner
{
    /// <summary>
    /// Skips only the red full-screen damage vignette while casting a summon (self HP cost).
    /// </summary>
    [HarmonyPatch(typeof(Hud), "DamageFlash")]
    internal static class Patch_Hud_DamageFlash_SummonHealthCost
    {
        /// <summary>
        /// Returning false skips Hud.DamageFlash entirely while the suppressor reports a summon
        /// cast.
        /// </summary>
        private static bool Prefix()
        {
            return !VS_SummonHealthCostFlashSuppressor.ShouldSuppress;
        }
    }
}
