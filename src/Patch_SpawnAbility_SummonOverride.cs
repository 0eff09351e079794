/*
 * Harmony prefix that hands SpawnAbility.Spawn to the summoner override and skips the game's own
 * Spawn whenever the override supplies a replacement coroutine.
 */
using System.Collections;
using HarmonyLib;

namespace Vikings_Summoner
{
    [HarmonyPatch(typeof(SpawnAbility), "Spawn")]
    internal static class Patch_SpawnAbility_Spawn_SummonOverride
    {
        private static bool Prefix(SpawnAbility __instance, ref IEnumerator __result)
        {
            return !SummonerSpawnAbility.TryBuildSpawnOverride(__instance, ref __result);
        }
    }
}
