using System;
using System.Collections.Generic;
using System.Linq;
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;

namespace Vikings_Summoner
{
    // Stops AzuEPI's utility exclusivity from yanking summoner tomes out of the
    // utility slot every time the player equips/unequips something else.
    //
    // While an Enforce pass is in progress (tracked with a static stack of the
    // kept items), a Prefix on Humanoid.UnequipItem blocks the unequip whenever
    // either the item being removed or the kept item is a summoner tome.
    // Anything outside an Enforce pass still works normally.
    internal static class AzuUtilityExclusivityCompat
    {
        // Type and method names looked up in AzuEPI by reflection.
        private const string ExclusivityTypeName = "AzuEPI.Game.Slots.UtilityExclusivity";
        private const string EnforceMethodName = "Enforce";

        // Holds the kept item of every UtilityExclusivity.Enforce call that is running.
        private static readonly Stack<ItemDrop.ItemData> KeptItems = new Stack<ItemDrop.ItemData>();

        internal static void Apply(Harmony harmony, ManualLogSource log)
        {
            // Returns without patching or warning when the type cannot be resolved, for example
            // when AzuEPI is not loaded.
            Type exclusivity = AccessTools.TypeByName(ExclusivityTypeName);
            if (exclusivity == null) return;

            var methods = AccessTools.GetDeclaredMethods(exclusivity)
                .Where(m => m.Name == EnforceMethodName)
                .ToList();

            if (methods.Count == 0)
            {
                log.LogWarning("[AzuCompat] AzuEPI.Game.Slots.UtilityExclusivity.Enforce not found; grimoires may compete with utility items.");
                return;
            }

            // Every overload named Enforce gets the same prefix and finalizer, so each push has a
            // matching pop whichever overload runs.
            foreach (var method in methods)
            {
                // Harmony binds the prefix's keep parameter by name, so it has to match the
                // parameter name Enforce uses.
                harmony.Patch(
                    method,
                    prefix: new HarmonyMethod(typeof(AzuUtilityExclusivityCompat), nameof(Enforce_Prefix)),
                    finalizer: new HarmonyMethod(typeof(AzuUtilityExclusivityCompat), nameof(Enforce_Finalizer)));
            }
        }

        // Prefix on UtilityExclusivity.Enforce. Marks the unequip guard active for
        // the duration of the call, so Patch_Humanoid_UnequipItem_Guard knows it
        // should defer to the mod.
        private static void Enforce_Prefix(ItemDrop.ItemData keep) => KeptItems.Push(keep);

        // Finalizer on UtilityExclusivity.Enforce. Pops the kept item so unequip
        // calls outside an Enforce pass resume normal behaviour.
        private static Exception Enforce_Finalizer(Exception __exception)
        {
            // The finalizer also runs when Enforce throws, so the stack cannot keep a stale item.
            // The count check stops a pop from throwing on an empty stack.
            if (KeptItems.Count > 0)
                KeptItems.Pop();
            return __exception; // let any exception still propagate
        }

        // Prefix on Humanoid.UnequipItem. Blocks unequip involving a summoner tome while
        // AzuEPI's Enforce loop is running on a player. Other unequips are untouched.
        [HarmonyPatch(typeof(Humanoid), nameof(Humanoid.UnequipItem))]
        private static class Patch_Humanoid_UnequipItem_Guard
        {
            /// <summary>
            /// Highest priority so this prefix runs before other UnequipItem prefixes. Returning
            /// false skips the original unequip.
            /// </summary>
            [HarmonyPriority(int.MaxValue)]
            private static bool Prefix(Humanoid __instance, ItemDrop.ItemData item)
            {
                // Only intervene when Enforce is mid-pass on a player.
                if (KeptItems.Count == 0 || !(__instance is Player) || item == null) return true;

                bool itemIsTome = SummonerTomeSlot.IsTomeItem(item);
                // Nested Enforce calls push in order, so Peek reads the kept item of the innermost
                // running pass.
                bool keptIsTome = SummonerTomeSlot.IsTomeItem(KeptItems.Peek());

                // Same-slot summoner tome swap/class dedupe decides removal. A non-tome guard
                // peek must not let AzuEPI unequip a newly equipped summoner tome.
                return !itemIsTome && !keptIsTome;
            }
        }
    }
}
