/*
 * Harmony prefixes on Tameable send interaction and hover text for any creature carrying
 * VS_SummonMarker to its VS_SummonInteract, and block item use on it. For unmarked or destroyed
 * creatures each prefix returns true, so the game's own method runs.
 */
using UnityEngine;
using HarmonyLib;
namespace Vikings_Summoner
{
[HarmonyPatch(typeof(Tameable), nameof(Tameable.Interact))]
internal static class Patch_Tameable_Interact_Summon
{
    static bool Prefix(Tameable __instance, Humanoid user, bool hold, bool alt, ref bool __result)
    {
        // A destroyed component tests false through Unity's bool conversion.
        if (!__instance) return true;
        if (!__instance.TryGetComponent<VS_SummonMarker>(out _))
            return true;
        var interact = __instance.GetComponent<VS_SummonInteract>();
        if (!interact)
        {
            // Marked but lacking VS_SummonInteract: no interaction is reported and the original is
            // still skipped.
            __result = false;
            return false;
        }
        __result = interact.Interact(user, hold, alt);
        return false;
    }
}
[HarmonyPatch(typeof(Tameable), nameof(Tameable.UseItem))]
internal static class Patch_Tameable_UseItem_Summon
{
    static bool Prefix(Tameable __instance, Humanoid user, ItemDrop.ItemData item, ref bool __result)
    {
        if (!__instance) return true;
        if (!__instance.TryGetComponent<VS_SummonMarker>(out _))
            return true;
        // Item use on a marked creature fails, and the original never runs.
        __result = false;
        return false;
    }
}
[HarmonyPatch(typeof(Tameable), nameof(Tameable.GetHoverText))]
internal static class Patch_Tameable_GetHoverText_Summon
{
    static bool Prefix(Tameable __instance, ref string __result)
    {
        if (!__instance) return true;
        if (!__instance.TryGetComponent<VS_SummonMarker>(out _))
            return true;
        var interact = __instance.GetComponent<VS_SummonInteract>();
        // Without VS_SummonInteract the hover text is empty.
        __result = interact ? interact.GetHoverText() : string.Empty;
        return false;
    }
}
}
