/*
 * Records the owner and weapon passed to each SpawnAbility's Setup, and flags abilities whose
 * spawn prefabs are all registered summons. Both are kept in ConditionalWeakTables keyed by the
 * ability instance, so an entry lives only as long as its ability object. A Harmony prefix on
 * Setup stores the context first, then either blocks the call (dropping the flag and context and
 * destroying the ability object) or lets the original Setup run after trying to mark the ability.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using HarmonyLib;
using UnityEngine;

#nullable enable

namespace Vikings_Summoner;

/// <summary>Pending weapon/owner context keyed by SpawnAbility (survives Setup→Awake ordering issues with components).</summary>
internal static class SummonerSpawnAbilityContext
{
    private static readonly ConditionalWeakTable<SpawnAbility, SpawnSetupContext> Table = new();

    internal static void Set(SpawnAbility? ability, Character? owner, ItemDrop.ItemData? weapon)
    {
        if (ability == null) return;
        // ConditionalWeakTable.Add throws if the key already exists, so the old entry is removed
        // first and a repeated Setup replaces the earlier owner and weapon.
        Table.Remove(ability);
        Table.Add(ability, new SpawnSetupContext { Owner = owner, Weapon = weapon });
    }

    internal static Character? GetOwner(SpawnAbility? ability)
    {
        return ability != null && Table.TryGetValue(ability, out var ctx) ? ctx.Owner : null;
    }

    internal static ItemDrop.ItemData? GetWeapon(SpawnAbility? ability)
    {
        return ability != null && Table.TryGetValue(ability, out var ctx) ? ctx.Weapon : null;
    }

    internal static void Clear(SpawnAbility? ability)
    {
        if (ability == null) return;
        Table.Remove(ability);
    }

    private sealed class SpawnSetupContext
    {
        internal Character? Owner;
        internal ItemDrop.ItemData? Weapon;
    }
}

/// <summary>Instance flags for spawn abilities that own summoner-spawned children (staff spawn, etc.).</summary>
internal static class SummonerSpawnAbilityScope
{
    private static readonly ConditionalWeakTable<SpawnAbility, Marker> Marked = new();

    private sealed class Marker
    {
    }

    internal static bool TryGetSummonPrefabs(SpawnAbility? sa, out List<GameObject> prefabs)
    {
        // The list is always non-null, even on a false return; it may then hold the prefabs
        // checked before the failing one.
        prefabs = new List<GameObject>();
        if (sa == null || sa.m_spawnPrefab == null || sa.m_spawnPrefab.Length == 0)
            return false;

        for (var i = 0; i < sa.m_spawnPrefab.Length; ++i)
        {
            var prefab = sa.m_spawnPrefab[i];
            // One missing, unnamed or unregistered prefab rejects the whole ability, e.g.
            // [registered, unregistered] returns false.
            if (!prefab)
                return false;
            var name = Utils.GetPrefabName(prefab.name);
            if (string.IsNullOrEmpty(name))
                return false;
            if (!SummonerRegistry.All.ContainsKey(name))
                return false;
            prefabs.Add(prefab);
        }

        return prefabs.Count > 0;
    }

    internal static bool IsMarked(SpawnAbility sa) => sa != null && Marked.TryGetValue(sa, out _);

    internal static void Mark(SpawnAbility? sa)
    {
        if (sa == null) return;
        // Unmarking first keeps Add from throwing when the same ability is marked twice.
        Unmark(sa);
        Marked.Add(sa, new Marker());
    }

    internal static void Unmark(SpawnAbility? sa)
    {
        if (sa == null) return;
        Marked.Remove(sa);
    }
}

[HarmonyPatch(typeof(SpawnAbility), nameof(SpawnAbility.Setup))]
internal static class SpawnAbility_Setup_SummonMark_Patch
{
    private static bool Prefix(SpawnAbility? __instance, Character? owner, ItemDrop.ItemData? item)
    {
        SummonerSpawnAbilityContext.Set(__instance, owner, item);

        // On a block, the flag and context are dropped before the ability object is destroyed.
        if (SummonerSpawnAbility.ShouldBlockSetup(__instance, owner))
        {
            SummonerSpawnAbilityScope.Unmark(__instance);
            SummonerSpawnAbilityContext.Clear(__instance);
            SummonerSpawnAbility.DestroySpawnAbilityObject(__instance!);
            // Returning false makes Harmony skip the original Setup.
            return false;
        }

        SummonerSpawnAbility.TryMarkFromSetup(__instance!);
        return true;
    }
}
