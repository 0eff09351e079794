/*
 * Turns a per-prefab config string of skill ranges into a summon level and instance cap for the
 * owner's Blood Magic skill, then trims each player's summons down to those caps. Parsed configs
 * are cached per prefab and reparsed only when the raw string changes. EnforceAllSummonLimits
 * gathers the owner's distinct registered summon types, resolves each cap and adds any extra from
 * SE_SummonExtra. EnforceMaxInstances then removes the summons beyond the cap through
 * VS_SummonRemoval and messages the player.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Vikings_Summoner
{
    /// <summary>
    /// One parsed config range; level and instance count are raised to at least one, while MinSkill
    /// and MaxSkill are stored as given.
    /// </summary>
    internal readonly struct VS_SummonProgressionEntry
    {
        internal readonly int MinSkill;
        internal readonly int MaxSkill;
        internal readonly int SummonLevel;
        internal readonly int MaxInstances;

        internal VS_SummonProgressionEntry(int minSkill, int maxSkill, int summonLevel, int maxInstances)
        {
            MinSkill = minSkill;
            MaxSkill = maxSkill;
            SummonLevel = summonLevel < 1 ? 1 : summonLevel;
            MaxInstances = maxInstances < 1 ? 1 : maxInstances;
        }
    }

    internal readonly struct VS_SummonProgressionResult
    {
        internal readonly int SummonLevel;
        internal readonly int MaxInstances;

        internal VS_SummonProgressionResult(int summonLevel, int maxInstances)
        {
            SummonLevel = summonLevel < 1 ? 1 : summonLevel;
            MaxInstances = maxInstances < 1 ? 1 : maxInstances;
        }
    }

    internal static class VS_SummonProgression
    {
        private sealed class ParsedProgression
        {
            /// <summary>
            /// Valid and Entries are cached with the Raw text they came from, so a failed parse is
            /// also remembered until the text changes.
            /// </summary>
            internal bool Valid;
            internal string Raw = string.Empty;
            internal List<VS_SummonProgressionEntry> Entries = new List<VS_SummonProgressionEntry>();
        }

        private static readonly Dictionary<string, ParsedProgression> ParsedByPrefab =
            new Dictionary<string, ParsedProgression>(StringComparer.Ordinal);

        /// <summary>
        /// Reports the lowest MinSkill among parsed entries; the list is already sorted, so this
        /// equals the first entry, but the scan does not rely on that.
        /// </summary>
        internal static bool TryGetGateFromConfig(string prefab, out int minGate)
        {
            minGate = 0;
            if (!TryParse(prefab, out var entries) || entries.Count == 0)
                return false;

            minGate = entries[0].MinSkill;
            for (int i = 1; i < entries.Count; ++i)
            {
                if (entries[i].MinSkill < minGate)
                    minGate = entries[i].MinSkill;
            }

            return true;
        }

        internal static bool TryResolve(string prefab, float bloodMagic, out VS_SummonProgressionResult result)
        {
            result = default;

            if (!TryParse(prefab, out var entries) || entries.Count == 0)
                return false;

            // The skill is floored, so 24.9 counts as 24.
            int playerSkill = Mathf.FloorToInt(bloodMagic);
            VS_SummonProgressionEntry? matched = null;

            // Picks the last entry whose MinSkill the skill reaches; MaxSkill is never checked.
            // For example, with 0-24:1:1;25-49:2:2, skill 30 passes both minima and matches the
            // second entry, and skill 100 also matches it. A skill below the first minimum matches
            // nothing and returns false.
            for (int i = 0; i < entries.Count; ++i)
            {
                var entry = entries[i];
                if (playerSkill < entry.MinSkill)
                    break; // Config should be sorted, break is safe.
                matched = entry;
            }

            if (!matched.HasValue)
                return false;

            result = new VS_SummonProgressionResult(matched.Value.SummonLevel, matched.Value.MaxInstances);
            return true;
        }

        /// <summary>
        /// Throws InvalidOperationException wherever TryResolve would return false.
        /// </summary>
        internal static VS_SummonProgressionResult Resolve(string prefab, float bloodMagic)
        {
            if (TryResolve(prefab, bloodMagic, out var result))
                return result;

            throw new InvalidOperationException(
                $"Invalid summon progression config for prefab '{prefab}' or Blood Magic '{bloodMagic}'.");
        }

        internal static void EnforceMaxInstances(string prefab, Humanoid owner, int maxInstances)
        {
            // A negative cap is treated as zero, so every matching summon is removed.
            maxInstances = Mathf.Max(0, maxInstances);

            if (owner is not Player player)
                return;

            if (!TryResolveOwner(player, out var ownerId, out var ownerName))
                return;

            var candidates = new List<BaseAI>();
            var all = Character.GetAllCharacters();
            foreach (var ch in all)
            {
                // Candidates are summons of exactly this base prefab that have a valid ZDO owned
                // by this player's Steam id and a BaseAI component.
                if (!ch || ch.GetComponent<VS_SummonMarker>() == null)
                    continue;

                string basePrefab = VS_SummonState.GetBasePrefab(ch.gameObject);
                if (!string.Equals(basePrefab, prefab, StringComparison.Ordinal))
                    continue;

                ZNetView? netView = ch.GetComponent<ZNetView>();
                if (!netView || !netView.IsValid())
                    continue;

                ZDO? zdo = netView.GetZDO();
                if (zdo == null || !VS_SteamOwnerIdentity.IsSameOwner(zdo, ownerId))
                    continue;

                // Each matching summon is passed to RepairOwnerZDO as it is visited, even when
                // none end up removed.
                VS_SteamOwnerIdentity.RepairOwnerZDO(netView, zdo, ownerId, ownerName);

                var baseAi = ch.GetComponent<BaseAI>();
                if (baseAi == null)
                    continue;

                candidates.Add(baseAi);
            }

            // Sorted by time since spawn, longest first, so the oldest summons go first; for
            // example, 4 candidates with a cap of 2 removes the two oldest.
            candidates.Sort((a, b) => b.GetTimeSinceSpawned().CompareTo(a.GetTimeSinceSpawned()));

            // Negative when under the cap, in which case the loop does nothing and no message is
            // shown.
            int toRemove = candidates.Count - maxInstances;
            for (int i = 0; i < toRemove; i++)
                TryUnsummonNow(candidates[i].gameObject);

            if (toRemove > 0)
                player.Message(MessageHud.MessageType.Center, "$hud_maxsummonsreached");
        }

        internal static void EnforceAllSummonLimits(Humanoid owner)
        {
            if (owner is not Player player)
                return;

            if (!TryResolveOwner(player, out var ownerId, out var ownerName))
                return;

            var skills = owner.GetSkills();
            if (skills == null)
                return;

            // One Blood Magic level is read up front and used for every prefab type.
            float bloodMagic = skills.GetSkillLevel(Skills.SkillType.BloodMagic);

            // Collect the distinct summon prefab types this player owns.
            var ownedPrefabTypes = new HashSet<string>(StringComparer.Ordinal);
            var all = Character.GetAllCharacters();
            foreach (var ch in all)
            {
                if (!ch || ch.GetComponent<VS_SummonMarker>() == null)
                    continue;

                ZNetView? netView = ch.GetComponent<ZNetView>();
                if (!netView || !netView.IsValid())
                    continue;

                ZDO? zdo = netView.GetZDO();
                if (zdo == null || !VS_SteamOwnerIdentity.IsSameOwner(zdo, ownerId))
                    continue;

                VS_SteamOwnerIdentity.RepairOwnerZDO(netView, zdo, ownerId, ownerName);

                string basePrefab = VS_SummonState.GetBasePrefab(ch.gameObject);
                // Only base prefabs present in Mob_Registry are enforced, and the HashSet keeps
                // each type once however many summons share it.
                if (string.IsNullOrEmpty(basePrefab) || !Mob_Registry.All.ContainsKey(basePrefab))
                    continue;

                ownedPrefabTypes.Add(basePrefab);
            }

            // Enforce limits for each prefab type using its own progression.
            foreach (string prefab in ownedPrefabTypes)
            {
                VS_SummonProgressionResult result;
                // A prefab whose config is invalid, or whose first range the skill has not
                // reached, gets a cap of zero, which removes all its summons.
                if (!TryResolve(prefab, bloodMagic, out result))
                {
                    EnforceMaxInstances(prefab, owner, 0);
                    continue;
                }

                int effectiveMaxInstances = SE_SummonExtra.ApplyExtraMaxSummons(owner, result.MaxInstances);
                EnforceMaxInstances(prefab, owner, effectiveMaxInstances);
            }
        }

        private static bool TryResolveOwner(Player p, out string steamId, out string ownerName)
        {
            return VS_SteamOwnerIdentity.TryGetSteamIdentity(p, out steamId, out ownerName);
        }

        private static void TryUnsummonNow(GameObject go)
        {
            VS_SummonRemoval.TryRemove(go, VS_SummonRemovalReason.ProgressionLimit);
        }

        private static bool TryParse(string prefab, out List<VS_SummonProgressionEntry> result)
        {
            // A missing config entry reads as empty text, which parses as invalid.
            string raw = Vikings_SummonerPlugin.GetProgressionCE(prefab)?.Value ?? string.Empty;

            // A cache hit requires unchanged raw text; the cached list itself is returned, not a
            // copy, so callers must not modify it.
            if (ParsedByPrefab.TryGetValue(prefab, out var cached) && string.Equals(cached.Raw, raw, StringComparison.Ordinal))
            {
                result = cached.Entries;
                return cached.Valid;
            }

            bool valid = TryParseValue(raw, out result);

            ParsedByPrefab[prefab] = new ParsedProgression
            {
                Raw = raw,
                Valid = valid,
                Entries = result
            };

            return valid;
        }

        /// <summary>
        /// The format is entries separated by ';', each written as 'min-max:level:instances', e.g.
        /// '0-24:1:1;25-49:2:2'. Any of these fails the whole string: an empty entry (including one
        /// left by a trailing ';'), a wrong part count, a non-integer, a negative min, a max below
        /// min, or a level or instance count below one.
        /// </summary>
        private static bool TryParseValue(string raw, out List<VS_SummonProgressionEntry> result)
        {
            result = new List<VS_SummonProgressionEntry>();

            if (string.IsNullOrWhiteSpace(raw))
                return false;

            // Split by `;` - strict behavior means empty or invalid entries break parse.
            string[] entries = raw.Split(';');
            foreach (string entryRaw in entries)
            {
                string entry = entryRaw.Trim();
                if (entry.Length == 0)
                    return false;

                string[] parts = entry.Split(':');
                if (parts.Length != 3)
                    return false;

                string[] rangeParts = parts[0].Split('-');
                if (rangeParts.Length != 2)
                    return false;

                if (!int.TryParse(rangeParts[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int min))
                    return false;

                if (!int.TryParse(rangeParts[1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int max))
                    return false;

                if (!int.TryParse(parts[1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int level))
                    return false;

                if (!int.TryParse(parts[2].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int instances))
                    return false;

                if (min < 0)
                    return false;

                if (max < min)
                    return false;

                if (level < 1)
                    return false;

                if (instances < 1)
                    return false;

                result.Add(new VS_SummonProgressionEntry(min, max, level, instances));
            }

            // Sorting by MinSkill is what lets TryResolve stop at the first range the skill has
            // not reached; overlapping or gapped ranges are not rejected.
            result.Sort((a, b) => a.MinSkill.CompareTo(b.MinSkill));
            return result.Count > 0;
        }
    }
}
