/*
 * Harmony prefixes that hand vanilla summon timing, follow-saving and hover text over to
 * SummonerMarker for marked creatures, leaving other characters on the vanilla path.
 */
using HarmonyLib;
using UnityEngine;

namespace Vikings_Summoner;

[HarmonyPatch(typeof(Tameable), "UpdateSummon")]
internal static class Tameable_UpdateSummon_BlockVanillaUnsummon_Patch
{
    /// <summary>
    /// Returns false, skipping vanilla unsummon handling, for any marked tameable.
    /// </summary>
    private static bool Prefix(Tameable __instance)
    {
        return !SummonerMarker.TryGet(__instance, out _);
    }
}

[HarmonyPatch(typeof(Tameable), "UpdateSavedFollowTarget")]
internal static class Tameable_UpdateSavedFollowTarget_SummonIdentity_Patch
{
    /// <summary>
    /// Marked summons bind follow by stored identity instead; the vanilla method is skipped even
    /// when State is null.
    /// </summary>
    private static bool Prefix(Tameable __instance)
    {
        if (!SummonerMarker.TryGet(__instance, out var marker)) return true;
        if (marker.State != null) marker.State.BindFollowByIdentity();
        return false;
    }
}

[HarmonyPatch(typeof(Character), "GetHoverName")]
internal static class Character_GetHoverName_Summon_Patch
{
    private static bool Prefix(Character __instance, ref string __result)
    {
        if (!SummonerMarker.TryGet(__instance, out var marker)) return true;
        __result = marker.GetHoverName();
        return false;
    }
}

[HarmonyPatch(typeof(Character), "GetHoverText")]
internal static class Character_GetHoverText_Summon_Patch
{
    private static bool Prefix(Character __instance, ref string __result)
    {
        if (!SummonerMarker.TryGet(__instance, out var marker)) return true;
        __result = marker.GetInteractionHoverText();
        return false;
    }
}
