/*
 * Holds each SummonDef twice: in All, keyed by summon prefab, and in ByTotemPrefab, keyed by totem
 * prefab. Add keeps both maps consistent by rejecting blank or duplicate names before writing to
 * either one. Get throws for an unknown prefab, while TryGet and TryGetByTotemPrefab return false
 * instead.
 */
using System;
using System.Collections.Generic;
using BepInEx.Configuration;

namespace Vikings_Summoner
{
    /// <summary>
    /// Registry of every supported summon type, keyed by summon prefab name and also indexed by
    /// the totem prefab name.
    /// </summary>
    internal static class SummonerRegistry
    {
        /// <summary>
        /// Keys are compared ordinally, so lookups are case-sensitive.
        /// </summary>
        internal static readonly Dictionary<string, SummonDef> All = new(StringComparer.Ordinal);

        internal static readonly Dictionary<string, SummonDef> ByTotemPrefab = new(StringComparer.Ordinal);

        internal static void Add(SummonDef def)
        {
            string prefab = def.Prefab;
            string totemPrefab = def.TotemPrefab;
            if (string.IsNullOrWhiteSpace(prefab))
                throw new ArgumentException("Invalid summon prefab.", nameof(prefab));
            if (string.IsNullOrWhiteSpace(totemPrefab))
                throw new ArgumentException("Invalid summon totem prefab.", nameof(totemPrefab));
            // All checks run before any write, so a failing Add leaves both dictionaries
            // unchanged.
            if (All.ContainsKey(prefab))
                throw new InvalidOperationException($"Duplicate summon prefab '{prefab}'.");
            if (ByTotemPrefab.ContainsKey(totemPrefab))
                throw new InvalidOperationException($"Duplicate summon totem prefab '{totemPrefab}'.");

            All[prefab] = def;
            ByTotemPrefab[totemPrefab] = def;
        }

        internal static SummonDef Get(string prefab)
        {
            if (All.TryGetValue(prefab, out var def))
                return def;
            throw new ArgumentOutOfRangeException(nameof(prefab), prefab, "Unknown summon prefab.");
        }

        internal static bool TryGet(string prefab, out SummonDef? def)
        {
            return All.TryGetValue(prefab, out def);
        }

        internal static bool TryGetByTotemPrefab(string totemPrefab, out SummonDef? def)
        {
            return ByTotemPrefab.TryGetValue(totemPrefab, out def);
        }

        /// <summary>
        /// Spec and the config entries start as null-forgiven nulls and must be assigned before
        /// use. The name properties dereference Spec, and SummonerProgression reads ProgressionCE
        /// from here.
        /// </summary>
        internal sealed class SummonDef
        {
            /// <summary>Summon character prefab.</summary>
            public string Prefab => Spec.Prefab;

            /// <summary>Summon totem prefab.</summary>
            public string TotemPrefab => Spec.TotemPrefab;

            /// <summary>VFX prefab used when this summon is unspawned; may be null.</summary>
            public string? UnspawnVfxPrefab => Spec.UnspawnVfxPrefab;

            /// <summary>Sound prefab used when this summon is unspawned; may be null.</summary>
            public string? UnspawnSfxPrefab => Spec.UnspawnSfxPrefab;

            public SummonSpec Spec = null!;
            public ConfigEntry<float> LifetimeCE = null!;
            public ConfigEntry<float> LifetimeUpgradeTotemCE = null!;
            public ConfigEntry<float> BaseHpCE = null!;
            public ConfigEntry<float> HpPercentPerStarCE = null!;
            public ConfigEntry<string> ProgressionCE = null!;
            public ConfigEntry<float> SpawnHealthPercentCE = null!;
            public ConfigEntry<float> SpawnEitrCE = null!;
        }
    }
}
