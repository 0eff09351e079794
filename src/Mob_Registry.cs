/*
 * Builds a fixed catalogue of summonable creatures, filled on first use. Each entry ties a
 * creature prefab name to the totem prefab that summons it, to optional unsummon effect prefab
 * names, and to the BepInEx config entries that tune it. Init fills two ordinal-keyed dictionaries
 * through Add, which validates every argument and rejects duplicates before it stores the same
 * SummonDef object in both. Every lookup calls Init first, so callers need no setup call. However,
 * the plugin's static config entries must already exist when the first lookup runs, or Add throws.
 */
using System;
using System.Collections.Generic;
using BepInEx.Configuration;

namespace Vikings_Summoner
{
    /// <summary>
    /// Static registry shared by the spawn, effect and interaction code. Its contents come only
    /// from the Add calls in Init.
    /// </summary>
    internal static class Mob_Registry
    {
        /// <summary>
        /// One summon definition. Add assigns its fields once. The config entries are kept as
        /// objects, so reading their Value later returns the current configured number rather than
        /// a value captured at registration.
        /// </summary>
        internal sealed class SummonDef
        {
            /// <summary>
            /// Creature prefab name. It is the key in All and the name passed to the progression
            /// lookup in BloodMagicGate.
            /// </summary>
            public string Prefab;
            /// <summary>
            /// Totem prefab name. It is the key in ByTotemPrefab, so each totem maps to exactly one
            /// creature.
            /// </summary>
            public string TotemPrefab;
            /// <summary>
            /// May be null or blank. The effect builder in auto_vfx_sfx skips such names, and it
            /// also skips names the scene does not contain.
            /// </summary>
            public string? UnspawnVfxPrefab;
            public string? UnspawnSfxPrefab;

            /// <summary>
            /// Lifetime and stat entries are read through .Value by their users. Add rejects null
            /// for each, so a registered def never holds a null entry.
            /// </summary>
            public ConfigEntry<float> LifetimeCE;
            public ConfigEntry<float> LifetimeUpgradeTotemCE;
            public ConfigEntry<float> BaseHpCE;
            public ConfigEntry<float> HpPercentPerStarCE;

            /// <summary>
            /// Text entry for this summon's progression. BloodMagicGate does not read it directly
            /// but asks VS_SummonProgression by Prefab.
            /// </summary>
            public ConfigEntry<string> ProgressionCE;

            public ConfigEntry<float> SpawnHealthPercentCE;
            public ConfigEntry<float> SpawnEitrCE;

            /// <summary>
            /// Alias that returns the same ConfigEntry object as LifetimeCE, not its current value.
            /// </summary>
            public ConfigEntry<float> Lifetime => LifetimeCE;

            /// <summary>
            /// Computed on every read with no caching. A failed progression lookup throws
            /// InvalidOperationException, so callers that must not throw need to catch it or check
            /// the config first.
            /// </summary>
            public int BloodMagicGate
            {
                get
                {
                    if (!VS_SummonProgression.TryGetGateFromConfig(Prefab, out var gate))
                        throw new InvalidOperationException($"Invalid summon progression config for prefab '{Prefab}'.");

                    return gate;
                }
            }
        }

        /// <summary>
        /// Keyed by creature prefab with ordinal comparison, so case and spelling must match
        /// exactly. For example, "rd_inv_skeleton_meadows" would not find
        /// "RD_inv_skeleton_meadows".
        /// </summary>
        internal static readonly Dictionary<string, SummonDef> All =
            new(StringComparer.Ordinal);

        /// <summary>
        /// Holds the same SummonDef objects as All, keyed by totem prefab instead. Add keeps the
        /// two maps in step.
        /// </summary>
        internal static readonly Dictionary<string, SummonDef> ByTotemPrefab =
            new(StringComparer.Ordinal);
        /// <summary>
        /// Overload for callers that hold the plugin. It forwards to the parameterless Init, so
        /// both share one fill-once guard.
        /// </summary>
        internal static void Init(Vikings_SummonerPlugin plugin)
        {
            Init();
        }

        /// <summary>
        /// Registers all eleven summons in a fixed order. Each call pairs a creature with its totem
        /// and with the plugin config entries whose names carry the same suffix.
        /// </summary>
        internal static void Init()
        {
            // Fill-once guard based on entry count. If one Add throws after earlier ones
            // succeeded, those earlier entries stay, and later calls return here without adding
            // the rest.
            if (All.Count > 0)
                return;

            Add(
                prefab: "RD_inv_skeleton_meadows",
                totemPrefab: "RD_totem_inv_meadows",
                lifetimeCE: Vikings_SummonerPlugin.CE_Lifetime_RD_inv_skeleton_meadows,
                lifetimeUpgradeTotemCE: Vikings_SummonerPlugin.CE_LifetimeUpgradeTotem_RD_totem_inv_meadows,
                baseHpCE: Vikings_SummonerPlugin.CE_BaseHp_RD_inv_skeleton_meadows,
                hpPercentPerStarCE: Vikings_SummonerPlugin.CE_HpPercentPerStar_RD_inv_skeleton_meadows,
                progressionCE: Vikings_SummonerPlugin.CE_Progression_RD_inv_skeleton_meadows,
                spawnHealthPercentCE: Vikings_SummonerPlugin.CE_SpawnHealthPercent_RD_inv_skeleton_meadows,
                spawnEitrCE: Vikings_SummonerPlugin.CE_SpawnEitr_RD_inv_skeleton_meadows,
                unspawnVfxPrefab: "vfx_unspawn_rd_armor",
                unspawnSfxPrefab: "sfx_unspawn_rd_armor");
            Add(
                prefab: "RD_inv_skeleton_bforest",
                totemPrefab: "RD_totem_inv_bforest",
                lifetimeCE: Vikings_SummonerPlugin.CE_Lifetime_RD_inv_skeleton_bforest,
                lifetimeUpgradeTotemCE: Vikings_SummonerPlugin.CE_LifetimeUpgradeTotem_RD_totem_inv_bforest,
                baseHpCE: Vikings_SummonerPlugin.CE_BaseHp_RD_inv_skeleton_bforest,
                hpPercentPerStarCE: Vikings_SummonerPlugin.CE_HpPercentPerStar_RD_inv_skeleton_bforest,
                progressionCE: Vikings_SummonerPlugin.CE_Progression_RD_inv_skeleton_bforest,
                spawnHealthPercentCE: Vikings_SummonerPlugin.CE_SpawnHealthPercent_RD_inv_skeleton_bforest,
                spawnEitrCE: Vikings_SummonerPlugin.CE_SpawnEitr_RD_inv_skeleton_bforest,
                unspawnVfxPrefab: "vfx_unspawn_rd_armor",
                unspawnSfxPrefab: "sfx_unspawn_rd_armor");
            Add(
                prefab: "RD_inv_ghost_bforest",
                totemPrefab: "RD_totem_inv_bforest_ghost",
                lifetimeCE: Vikings_SummonerPlugin.CE_Lifetime_RD_inv_ghost_bforest,
                lifetimeUpgradeTotemCE: Vikings_SummonerPlugin.CE_LifetimeUpgradeTotem_RD_totem_inv_bforest_ghost,
                baseHpCE: Vikings_SummonerPlugin.CE_BaseHp_RD_inv_ghost_bforest,
                hpPercentPerStarCE: Vikings_SummonerPlugin.CE_HpPercentPerStar_RD_inv_ghost_bforest,
                progressionCE: Vikings_SummonerPlugin.CE_Progression_RD_inv_ghost_bforest,
                spawnHealthPercentCE: Vikings_SummonerPlugin.CE_SpawnHealthPercent_RD_inv_ghost_bforest,
                spawnEitrCE: Vikings_SummonerPlugin.CE_SpawnEitr_RD_inv_ghost_bforest,
                unspawnVfxPrefab: "vfx_unspawn_rd_armor",
                unspawnSfxPrefab: "sfx_unspawn_rd_armor");
            Add(
                prefab: "RD_inv_draugr_swamp",
                totemPrefab: "RD_totem_inv_swamp",
                lifetimeCE: Vikings_SummonerPlugin.CE_Lifetime_RD_inv_draugr_swamp,
                lifetimeUpgradeTotemCE: Vikings_SummonerPlugin.CE_LifetimeUpgradeTotem_RD_totem_inv_swamp,
                baseHpCE: Vikings_SummonerPlugin.CE_BaseHp_RD_inv_draugr_swamp,
                hpPercentPerStarCE: Vikings_SummonerPlugin.CE_HpPercentPerStar_RD_inv_draugr_swamp,
                progressionCE: Vikings_SummonerPlugin.CE_Progression_RD_inv_draugr_swamp,
                spawnHealthPercentCE: Vikings_SummonerPlugin.CE_SpawnHealthPercent_RD_inv_draugr_swamp,
                spawnEitrCE: Vikings_SummonerPlugin.CE_SpawnEitr_RD_inv_draugr_swamp,
                unspawnVfxPrefab: "vfx_unspawn_rd_armor",
                unspawnSfxPrefab: "sfx_unspawn_rd_armor");
            Add(
                prefab: "RD_inv_draugr_mountain",
                totemPrefab: "RD_totem_inv_mountain",
                lifetimeCE: Vikings_SummonerPlugin.CE_Lifetime_RD_inv_draugr_mountain,
                lifetimeUpgradeTotemCE: Vikings_SummonerPlugin.CE_LifetimeUpgradeTotem_RD_totem_inv_mountain,
                baseHpCE: Vikings_SummonerPlugin.CE_BaseHp_RD_inv_draugr_mountain,
                hpPercentPerStarCE: Vikings_SummonerPlugin.CE_HpPercentPerStar_RD_inv_draugr_mountain,
                progressionCE: Vikings_SummonerPlugin.CE_Progression_RD_inv_draugr_mountain,
                spawnHealthPercentCE: Vikings_SummonerPlugin.CE_SpawnHealthPercent_RD_inv_draugr_mountain,
                spawnEitrCE: Vikings_SummonerPlugin.CE_SpawnEitr_RD_inv_draugr_mountain,
                unspawnVfxPrefab: "vfx_unspawn_rd_armor",
                unspawnSfxPrefab: "sfx_unspawn_rd_armor");
            // The valkyrie and unbjorn entries use vfx_unspawn_big_rd_armor. All other entries use
            // vfx_unspawn_rd_armor, and every entry uses the same sound prefab.
            Add(
                prefab: "RD_inv_valkyrie_mountain",
                totemPrefab: "RD_totem_inv_mountain_valkyrie",
                lifetimeCE: Vikings_SummonerPlugin.CE_Lifetime_RD_inv_valkyrie_mountain,
                lifetimeUpgradeTotemCE: Vikings_SummonerPlugin.CE_LifetimeUpgradeTotem_RD_totem_inv_mountain_valkyrie,
                baseHpCE: Vikings_SummonerPlugin.CE_BaseHp_RD_inv_valkyrie_mountain,
                hpPercentPerStarCE: Vikings_SummonerPlugin.CE_HpPercentPerStar_RD_inv_valkyrie_mountain,
                progressionCE: Vikings_SummonerPlugin.CE_Progression_RD_inv_valkyrie_mountain,
                spawnHealthPercentCE: Vikings_SummonerPlugin.CE_SpawnHealthPercent_RD_inv_valkyrie_mountain,
                spawnEitrCE: Vikings_SummonerPlugin.CE_SpawnEitr_RD_inv_valkyrie_mountain,
                unspawnVfxPrefab: "vfx_unspawn_big_rd_armor",
                unspawnSfxPrefab: "sfx_unspawn_rd_armor");
            Add(
                prefab: "RD_inv_skeleton_plains",
                totemPrefab: "RD_totem_inv_plains",
                lifetimeCE: Vikings_SummonerPlugin.CE_Lifetime_RD_inv_skeleton_plains,
                lifetimeUpgradeTotemCE: Vikings_SummonerPlugin.CE_LifetimeUpgradeTotem_RD_totem_inv_plains,
                baseHpCE: Vikings_SummonerPlugin.CE_BaseHp_RD_inv_skeleton_plains,
                hpPercentPerStarCE: Vikings_SummonerPlugin.CE_HpPercentPerStar_RD_inv_skeleton_plains,
                progressionCE: Vikings_SummonerPlugin.CE_Progression_RD_inv_skeleton_plains,
                spawnHealthPercentCE: Vikings_SummonerPlugin.CE_SpawnHealthPercent_RD_inv_skeleton_plains,
                spawnEitrCE: Vikings_SummonerPlugin.CE_SpawnEitr_RD_inv_skeleton_plains,
                unspawnVfxPrefab: "vfx_unspawn_rd_armor",
                unspawnSfxPrefab: "sfx_unspawn_rd_armor");
            Add(
                prefab: "RD_inv_unbjorn_plains",
                totemPrefab: "RD_totem_inv_plains_bear",
                lifetimeCE: Vikings_SummonerPlugin.CE_Lifetime_RD_inv_unbjorn_plains,
                lifetimeUpgradeTotemCE: Vikings_SummonerPlugin.CE_LifetimeUpgradeTotem_RD_totem_inv_plains_bear,
                baseHpCE: Vikings_SummonerPlugin.CE_BaseHp_RD_inv_unbjorn_plains,
                hpPercentPerStarCE: Vikings_SummonerPlugin.CE_HpPercentPerStar_RD_inv_unbjorn_plains,
                progressionCE: Vikings_SummonerPlugin.CE_Progression_RD_inv_unbjorn_plains,
                spawnHealthPercentCE: Vikings_SummonerPlugin.CE_SpawnHealthPercent_RD_inv_unbjorn_plains,
                spawnEitrCE: Vikings_SummonerPlugin.CE_SpawnEitr_RD_inv_unbjorn_plains,
                unspawnVfxPrefab: "vfx_unspawn_big_rd_armor",
                unspawnSfxPrefab: "sfx_unspawn_rd_armor");
            Add(
                prefab: "RD_inv_skeleton_mistlands",
                totemPrefab: "RD_totem_inv_mistlands",
                lifetimeCE: Vikings_SummonerPlugin.CE_Lifetime_RD_inv_skeleton_mistlands,
                lifetimeUpgradeTotemCE: Vikings_SummonerPlugin.CE_LifetimeUpgradeTotem_RD_totem_inv_mistlands,
                baseHpCE: Vikings_SummonerPlugin.CE_BaseHp_RD_inv_skeleton_mistlands,
                hpPercentPerStarCE: Vikings_SummonerPlugin.CE_HpPercentPerStar_RD_inv_skeleton_mistlands,
                progressionCE: Vikings_SummonerPlugin.CE_Progression_RD_inv_skeleton_mistlands,
                spawnHealthPercentCE: Vikings_SummonerPlugin.CE_SpawnHealthPercent_RD_inv_skeleton_mistlands,
                spawnEitrCE: Vikings_SummonerPlugin.CE_SpawnEitr_RD_inv_skeleton_mistlands,
                unspawnVfxPrefab: "vfx_unspawn_rd_armor",
                unspawnSfxPrefab: "sfx_unspawn_rd_armor");
            Add(
                prefab: "RD_inv_skeleton_ashlands",
                totemPrefab: "RD_totem_inv_ashlands",
                lifetimeCE: Vikings_SummonerPlugin.CE_Lifetime_RD_inv_skeleton_ashlands,
                lifetimeUpgradeTotemCE: Vikings_SummonerPlugin.CE_LifetimeUpgradeTotem_RD_totem_inv_ashlands,
                baseHpCE: Vikings_SummonerPlugin.CE_BaseHp_RD_inv_skeleton_ashlands,
                hpPercentPerStarCE: Vikings_SummonerPlugin.CE_HpPercentPerStar_RD_inv_skeleton_ashlands,
                progressionCE: Vikings_SummonerPlugin.CE_Progression_RD_inv_skeleton_ashlands,
                spawnHealthPercentCE: Vikings_SummonerPlugin.CE_SpawnHealthPercent_RD_inv_skeleton_ashlands,
                spawnEitrCE: Vikings_SummonerPlugin.CE_SpawnEitr_RD_inv_skeleton_ashlands,
                unspawnVfxPrefab: "vfx_unspawn_rd_armor",
                unspawnSfxPrefab: "sfx_unspawn_rd_armor");
            Add(
                prefab: "RD_inv_skeleton_mage_ashlands",
                totemPrefab: "RD_totem_inv_ashlands_mage",
                lifetimeCE: Vikings_SummonerPlugin.CE_Lifetime_RD_inv_skeleton_mage_ashlands,
                lifetimeUpgradeTotemCE: Vikings_SummonerPlugin.CE_LifetimeUpgradeTotem_RD_totem_inv_ashlands_mage,
                baseHpCE: Vikings_SummonerPlugin.CE_BaseHp_RD_inv_skeleton_mage_ashlands,
                hpPercentPerStarCE: Vikings_SummonerPlugin.CE_HpPercentPerStar_RD_inv_skeleton_mage_ashlands,
                progressionCE: Vikings_SummonerPlugin.CE_Progression_RD_inv_skeleton_mage_ashlands,
                spawnHealthPercentCE: Vikings_SummonerPlugin.CE_SpawnHealthPercent_RD_inv_skeleton_mage_ashlands,
                spawnEitrCE: Vikings_SummonerPlugin.CE_SpawnEitr_RD_inv_skeleton_mage_ashlands,
                unspawnVfxPrefab: "vfx_unspawn_rd_armor",
                unspawnSfxPrefab: "sfx_unspawn_rd_armor");
        }

        /// <summary>
        /// Every check runs before anything is inserted. A call that throws therefore leaves both
        /// dictionaries unchanged.
        /// </summary>
        private static void Add(
            string prefab,
            string totemPrefab,
            ConfigEntry<float> lifetimeCE,
            ConfigEntry<float> lifetimeUpgradeTotemCE,
            ConfigEntry<float> baseHpCE,
            ConfigEntry<float> hpPercentPerStarCE,
            ConfigEntry<string> progressionCE,
            ConfigEntry<float> spawnHealthPercentCE,
            ConfigEntry<float> spawnEitrCE,
            string? unspawnVfxPrefab = null,
            string? unspawnSfxPrefab = null)
        {
            // Null, empty and whitespace-only names are all rejected, because they would make
            // unusable dictionary keys.
            if (string.IsNullOrWhiteSpace(prefab))
                throw new ArgumentException("Invalid summon prefab.", nameof(prefab));

            if (string.IsNullOrWhiteSpace(totemPrefab))
                throw new ArgumentException("Invalid summon totem prefab.", nameof(totemPrefab));

            // Checking both maps before inserting keeps them one-to-one. Without the totem check,
            // a second creature could claim a totem already taken, and Dictionary.Add would throw
            // after All had already been updated.
            if (All.ContainsKey(prefab))
                throw new InvalidOperationException($"Duplicate summon prefab '{prefab}'.");

            if (ByTotemPrefab.ContainsKey(totemPrefab))
                throw new InvalidOperationException($"Duplicate summon totem prefab '{totemPrefab}'.");

            // Each null config entry gets its own message naming the summon. The upgrade-totem
            // entry names the totem prefab instead of the creature.
            if (lifetimeCE == null) throw new InvalidOperationException($"LifetimeCE is null for '{prefab}'.");
            if (lifetimeUpgradeTotemCE == null) throw new InvalidOperationException($"LifetimeUpgradeTotemCE is null for '{totemPrefab}'.");
            if (baseHpCE == null) throw new InvalidOperationException($"BaseHpCE is null for '{prefab}'.");
            if (hpPercentPerStarCE == null) throw new InvalidOperationException($"HpPercentPerStarCE is null for '{prefab}'.");
            if (progressionCE == null) throw new InvalidOperationException($"ProgressionCE is null for '{prefab}'.");
            if (spawnHealthPercentCE == null) throw new InvalidOperationException($"SpawnHealthPercentCE is null for '{prefab}'.");
            if (spawnEitrCE == null) throw new InvalidOperationException($"SpawnEitrCE is null for '{prefab}'.");

            var def = new SummonDef
            {
                Prefab = prefab,
                TotemPrefab = totemPrefab,
                UnspawnVfxPrefab = unspawnVfxPrefab,
                UnspawnSfxPrefab = unspawnSfxPrefab,

                LifetimeCE = lifetimeCE,
                LifetimeUpgradeTotemCE = lifetimeUpgradeTotemCE,
                BaseHpCE = baseHpCE,
                HpPercentPerStarCE = hpPercentPerStarCE,

                ProgressionCE = progressionCE,

                SpawnHealthPercentCE = spawnHealthPercentCE,
                SpawnEitrCE = spawnEitrCE
            };

            // Inserts the same instance into both maps, so a lookup by creature and a lookup by
            // totem return the identical object.
            All.Add(prefab, def);
            ByTotemPrefab.Add(totemPrefab, def);
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException, carrying the requested name, for an unknown prefab.
        /// A null name makes Dictionary.TryGetValue throw ArgumentNullException.
        /// </summary>
        internal static SummonDef Get(string prefab)
        {
            Init();

            if (All.TryGetValue(prefab, out var def))
                return def;

            throw new ArgumentOutOfRangeException(nameof(prefab), prefab, "Unknown summon prefab.");
        }

        /// <summary>
        /// Non-throwing form. It returns false and sets def to null when the prefab is not
        /// registered.
        /// </summary>
        internal static bool TryGet(string prefab, out SummonDef? def)
        {
            Init();
            return All.TryGetValue(prefab, out def);
        }

        /// <summary>
        /// Totem-side counterpart of Get, with the same exception rules.
        /// </summary>
        internal static SummonDef GetByTotemPrefab(string totemPrefab)
        {
            Init();

            if (ByTotemPrefab.TryGetValue(totemPrefab, out var def))
                return def;

            throw new ArgumentOutOfRangeException(nameof(totemPrefab), totemPrefab, "Unknown summon totem prefab.");
        }

        /// <summary>
        /// Totem-side counterpart of TryGet. It returns false with a null def for an unknown totem.
        /// </summary>
        internal static bool TryGetByTotemPrefab(string totemPrefab, out SummonDef? def)
        {
            Init();
            return ByTotemPrefab.TryGetValue(totemPrefab, out def);
        }
    }
}
