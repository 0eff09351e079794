/*
 * Hooks SpawnAbility.Setup to record its owner and weapon before the game's setup runs. For
 * blocked summons it cancels setup and clears both the scope flag and the stored context;
 * otherwise it lets setup proceed after trying to mark the ability.
 */
using HarmonyLib;

namespace Vikings_Summoner
{
    internal static class Registrations_Mobs_SpawnAbility
    {
        internal static void Register()
        {
            Mob_Registry.Init();
        }
    }

    [HarmonyPatch(typeof(SpawnAbility), nameof(SpawnAbility.Setup))]
    internal static class Patch_SpawnAbility_Setup_SummonMark
    {
        private static bool Prefix(SpawnAbility __instance, Character owner, ItemDrop.ItemData item)
        {
            VS_SpawnAbilityContextStore.Set(__instance, owner, item);

            if (VS_SummonSpawnAbility.ShouldBlockSetup(__instance, owner))
            {
                VS_SpawnAbilityScope.Unmark(__instance);
                VS_SpawnAbilityContextStore.Clear(__instance);
                return false;
            }

            VS_SummonSpawnAbility.TryMarkFromSetup(__instance);
            return true;
        }
    }
}
