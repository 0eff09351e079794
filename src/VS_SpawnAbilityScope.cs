/*
 * Decides whether a SpawnAbility summons only registered prefabs, and keeps a weak per-instance
 * flag marking abilities as in summon scope. TryGetSummonPrefabs is all-or-nothing: one missing,
 * unnamed or unregistered prefab rejects the whole ability. Mark, Unmark and IsMarked set, clear
 * and test the flag.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Vikings_Summoner
{
    internal static class VS_SpawnAbilityScope
    {
        /// <summary>
        /// Marker carries no data; the presence of a key alone is the flag, and weak keys let
        /// collected abilities drop out.
        /// </summary>
        private static readonly ConditionalWeakTable<SpawnAbility, Marker> Marked = new ConditionalWeakTable<SpawnAbility, Marker>();

        private sealed class Marker { }

        internal static bool TryGetSummonPrefabs(SpawnAbility sa, out List<GameObject> prefabs)
        {
            prefabs = new List<GameObject>();
            if (sa == null || sa.m_spawnPrefab == null || sa.m_spawnPrefab.Length == 0)
                return false;

            for (int i = 0; i < sa.m_spawnPrefab.Length; ++i)
            {
                GameObject? go = sa.m_spawnPrefab[i];
                // On a false return the list may already hold earlier prefabs, so callers should
                // go by the return value only.
                if (!go)
                    return false;

                string baseName = Utils.GetPrefabName(go.name);
                if (string.IsNullOrEmpty(baseName))
                    return false;

                if (!SummonerRegistry.All.ContainsKey(baseName))
                    return false;

                prefabs.Add(go);
            }

            return prefabs.Count > 0;
        }

        internal static bool IsMarked(SpawnAbility? sa)
        {
            return sa != null && Marked.TryGetValue(sa, out _);
        }

        internal static void Mark(SpawnAbility sa)
        {
            if (sa == null)
                return;

            // Removing first avoids the exception Add throws on a present key, so marking twice is
            // harmless.
            Unmark(sa);
            Marked.Add(sa, new Marker());
        }

        internal static void Unmark(SpawnAbility? sa)
        {
            if (sa == null)
                return;

            Marked.Remove(sa);
        }
    }
}
