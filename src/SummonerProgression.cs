/*
 * Turns each summon's progression config string into bands sorted by skill, picks the band for a
 * player's Blood Magic level, and trims the owner's summon ZDOs to per-prefab instance caps.
 * Parsed bands are cached per prefab and reparsed only when the config text changes. Trimming runs
 * where SummonerState.IsServer() holds: a server caller enforces directly, while a client sends
 * VS_RPC_EnforceSummonLimits. The server then resolves the sender's identity itself, removes the
 * oldest excess summons, and replies with VS_RPC_SummonLimitReached only when something was
 * removed. The static buffers are reused across calls and cleared at the end of each enforcement.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Vikings_Summoner
{
    /// <summary>
    /// Per-summon tiered progression keyed on the Blood Magic skill.
    /// The bands live on the summon's config as a single-line, WeightedTables-style list:
    ///   "&lt;minSkill&gt;-&lt;maxSkill&gt;:&lt;summonLevel&gt;:&lt;maxInstances&gt;;..."
    /// e.g. "1-49:1:1;50-79:2:1;80-100:3:2".
    /// </summary>
    internal readonly struct SummonerProgressionEntry
    {
        internal readonly int MinSkill;
        internal readonly int MaxSkill;
        internal readonly int SummonLevel;
        internal readonly int MaxInstances;

        internal SummonerProgressionEntry(int minSkill, int maxSkill, int summonLevel, int maxInstances)
        {
            MinSkill = minSkill;
            MaxSkill = maxSkill;
            // Level and instance count are clamped to at least 1, although TryParseValue already
            // rejects lower values.
            SummonLevel = summonLevel < 1 ? 1 : summonLevel;
            MaxInstances = maxInstances < 1 ? 1 : maxInstances;
        }
    }

    internal readonly struct SummonerProgressionResult
    {
        internal readonly int SummonLevel;
        internal readonly int MaxInstances;

        internal SummonerProgressionResult(int summonLevel, int maxInstances)
        {
            // Same floor of 1 for both values as in SummonerProgressionEntry.
            SummonLevel = summonLevel < 1 ? 1 : summonLevel;
            MaxInstances = maxInstances < 1 ? 1 : maxInstances;
        }
    }

    internal static class SummonerProgression
    {
        /// <summary>
        /// The request payload is the newest ZDOID, a count, and then that many prefab/limit pairs.
        /// </summary>
        internal const string RpcEnforceSummonLimits = "VS_RPC_EnforceSummonLimits";
        internal const string RpcSummonLimitReached = "VS_RPC_SummonLimitReached";
        // Caps the entry count read from a single enforcement request.
        private const int MaxLimitsPerRequest = 256;

        private static readonly Dictionary<string, ParsedProgression> ParsedByPrefab =
            new(StringComparer.Ordinal);

        /// <summary>
        /// These are scratch lists for EnforceOnServer. ScanBuffer is emptied after filtering, and
        /// the other two at the end of the call.
        /// </summary>
        private static readonly List<ZDO> ScanBuffer = new();
        private static readonly List<ZDO> OwnedBuffer = new();
        private static readonly List<ZDO> GroupBuffer = new();

        /// <summary>
        /// Smallest MinSkill across all bands: the skill a player needs before casting this summon at all.
        /// </summary>
        internal static bool TryGetGateFromConfig(string prefab, out int minGate)
        {
            minGate = 0;
            if (!TryParse(prefab, out var entries) || entries.Count == 0)
                return false;

            // Example: "1-49:1:1;50-79:2:1;80-100:3:2" gives a gate of 1.
            minGate = entries[0].MinSkill;
            for (int i = 1; i < entries.Count; i++)
            {
                if (entries[i].MinSkill < minGate)
                    minGate = entries[i].MinSkill;
            }

            return true;
        }

        /// <summary>
        /// Resolves the active progression tier for a summon prefab at the given Blood Magic level.
        /// </summary>
        internal static bool TryResolve(string prefab, float bloodMagic, out SummonerProgressionResult result)
        {
            result = default;
            if (!TryParse(prefab, out var entries) || entries.Count == 0)
                return false;

            // Bands are sorted by MinSkill, and the last band whose MinSkill is at most the
            // floored skill wins, while MaxSkill is not consulted. With the example config, 79.6
            // becomes 79 and picks level 2 with 1 instance. A value of 0.5 is below every band and
            // returns false. A value of 120 picks level 3 with 2 instances.
            int skill = Mathf.FloorToInt(bloodMagic);
            SummonerProgressionEntry? chosen = null;
            for (int i = 0; i < entries.Count; i++)
            {
                var entry = entries[i];
                if (skill < entry.MinSkill)
                    break;
                chosen = entry;
            }

            if (!chosen.HasValue)
                return false;

            result = new SummonerProgressionResult(chosen.Value.SummonLevel, chosen.Value.MaxInstances);
            return true;
        }

        private static bool TryParse(string prefab, out List<SummonerProgressionEntry> result)
        {
            // Get throws for an unregistered prefab. A null ProgressionCE reads as the empty
            // string, which fails to parse.
            string raw = SummonerRegistry.Get(prefab).ProgressionCE?.Value ?? string.Empty;
            // A cache hit needs the exact same raw text. Failures are cached too, so an invalid
            // string isn't reparsed on every call.
            if (ParsedByPrefab.TryGetValue(prefab, out var cached) &&
                string.Equals(cached.Raw, raw, StringComparison.Ordinal))
            {
                result = cached.Entries;
                return cached.Valid;
            }

            bool ok = TryParseValue(raw, out result);
            ParsedByPrefab[prefab] = new ParsedProgression { Raw = raw, Valid = ok, Entries = result };
            return ok;
        }

        private static bool TryParseValue(string raw, out List<SummonerProgressionEntry> result)
        {
            result = new List<SummonerProgressionEntry>();
            if (string.IsNullOrWhiteSpace(raw))
                return false;

            string[] parts = raw.Split(';');
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                // Any malformed band invalidates the whole string. For example, a trailing ';'
                // yields an empty part and the parse fails.
                if (part.Length == 0)
                    return false;

                string[] fields = part.Split(':');
                if (fields.Length != 3)
                    return false;

                // The range is split on '-', so a negative bound such as "-5-10" gives three parts
                // and is rejected.
                string[] rangeParts = fields[0].Split('-');
                if (rangeParts.Length != 2)
                    return false;

                if (!int.TryParse(rangeParts[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var minSkill))
                    return false;
                if (!int.TryParse(rangeParts[1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var maxSkill))
                    return false;
                if (!int.TryParse(fields[1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var lvl))
                    return false;
                if (!int.TryParse(fields[2].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var maxInstances))
                    return false;

                if (minSkill < 0 || maxSkill < minSkill || lvl < 1 || maxInstances < 1)
                    return false;

                result.Add(new SummonerProgressionEntry(minSkill, maxSkill, lvl, maxInstances));
            }

            // Sorting lets TryResolve stop at the first band above the skill. Overlapping bands
            // are accepted, and the one with the higher MinSkill wins.
            result.Sort((a, b) => a.MinSkill.CompareTo(b.MinSkill));
            return result.Count > 0;
        }

        /// <summary>
        /// Trims the caster's owned summons of the given prefab down to maxInstances, sparing newest.
        /// </summary>
        internal static void EnforceMaxInstances(string prefab, Humanoid? owner, int maxInstances, ZDOID newest)
        {
            // Only Player owners are capped, and other Humanoids are ignored.
            if (owner is not Player p)
                return;

            var limits = new List<SummonLimit>(1) { new SummonLimit(prefab, maxInstances) };
            RequestEnforce(p, limits, newest);
        }

        /// <summary>
        /// Trims every registered summon's owned ZDOs down to its current progression limit.
        /// </summary>
        internal static void EnforceAllSummonLimits(Humanoid? owner)
        {
            if (owner is not Player p)
                return;

            if (!TryResolveOwner(p, out var steamId, out var ownerName))
                return;

            var skills = owner.GetSkills();
            if (skills == null)
                return;

            float bloodMagic = skills.GetSkillLevel(Skills.SkillType.BloodMagic);
            var limits = new List<SummonLimit>(SummonerRegistry.All.Count);
            foreach (string prefab in SummonerRegistry.All.Keys)
            {
                if (!TryResolve(prefab, bloodMagic, out var result))
                {
                    // A prefab with no resolvable band gets a limit of 0, so every owned summon of
                    // that prefab is trimmed.
                    limits.Add(new SummonLimit(prefab, 0));
                    continue;
                }

                // Extra max summons are added here, whereas EnforceMaxInstances sends the caller's
                // value unchanged.
                int maxInstances = SummonerSummonExtra.ApplyExtraMaxSummons(owner, result.MaxInstances);
                limits.Add(new SummonLimit(prefab, maxInstances));
            }

            RequestEnforce(p, limits, ZDOID.None);
        }

        private static void RequestEnforce(Player p, List<SummonLimit> limits, ZDOID newest)
        {
            if (limits.Count == 0)
                return;

            if (!SummonerOwnerIdentity.TryGetOwnerIdentity(p, out var steamId, out var playerId))
                return;

            if (SummonerState.IsServer())
            {
                int removed = EnforceOnServer(steamId, playerId, limits, newest);
                if (removed > 0)
                    ShowLimitReachedMessage(p);
                return;
            }

            if (ZRoutedRpc.instance == null)
                return;

            // RPC_EnforceSummonLimits reads the fields back in exactly this order.
            var pkg = new ZPackage();
            pkg.Write(newest);
            pkg.Write(limits.Count);
            for (int i = 0; i < limits.Count; i++)
            {
                pkg.Write(limits[i].Prefab);
                pkg.Write(limits[i].MaxInstances);
            }

            ZRoutedRpc.instance.InvokeRoutedRPC(
                ZRoutedRpc.instance.GetServerPeerID(),
                RpcEnforceSummonLimits, pkg);
        }

        internal static void RPC_EnforceSummonLimits(long sender, ZPackage pkg)
        {
            if (!SummonerState.IsServer() || pkg == null)
                return;

            // Identity comes from the sender's connection rather than the package, so trimming
            // only touches ZDOs that match the sender's platform id and player id.
            if (!SummonerOwnerIdentity.TryGetSenderIdentity(sender, out var steamId, out var playerId))
                return;

            ZDOID newest = pkg.ReadZDOID();
            int count = pkg.ReadInt();
            // Example: a count of 0 or 300 rejects the whole request before any pairs are read.
            if (count <= 0 || count > MaxLimitsPerRequest)
                return;

            var limits = new List<SummonLimit>(count);
            for (int i = 0; i < count; i++)
            {
                string prefab = pkg.ReadString();
                int max = pkg.ReadInt();
                // Each unknown prefab is still read, which keeps the package position aligned for
                // the next pair.
                if (string.IsNullOrEmpty(prefab) || !SummonerRegistry.All.ContainsKey(prefab))
                    continue;
                limits.Add(new SummonLimit(prefab, max));
            }

            if (limits.Count == 0)
                return;

            int removed = EnforceOnServer(steamId, playerId, limits, newest);
            if (removed <= 0)
                return;

            if (ZRoutedRpc.instance == null)
                return;

            // Only the summoner gets the message, and only when something was removed.
            ZRoutedRpc.instance.InvokeRoutedRPC(sender, RpcSummonLimitReached);
        }

        internal static void RPC_SummonLimitReached(long sender)
        {
            if (SummonerState.IsServer())
                return;
            if (ZRoutedRpc.instance == null)
                return;
            // The message is accepted only from the server peer.
            if (sender != ZRoutedRpc.instance.GetServerPeerID())
                return;

            Player? p = Player.m_localPlayer;
            if (p != null)
                ShowLimitReachedMessage(p);
        }

        private static void ShowLimitReachedMessage(Player p)
        {
            p.Message(MessageHud.MessageType.Center, "$hud_maxsummonsreached");
        }

        private static int EnforceOnServer(string? steamId, long playerId, List<SummonLimit> limits, ZDOID newest)
        {
            SummonerZdoScan.Collect(ScanBuffer);
            OwnedBuffer.Clear();
            for (int i = 0; i < ScanBuffer.Count; i++)
            {
                ZDO zdo = ScanBuffer[i];
                // Already being removed; ignore so the cap counts only live instances.
                if (zdo.GetBool("vs_summon_removing", false))
                    continue;
                // Only ZDOs whose stored owner matches the sender's platform id and player id are
                // counted or removed.
                if (!SummonerOwnerIdentity.IsSameOwner(zdo, steamId, playerId))
                    continue;
                OwnedBuffer.Add(zdo);
            }
            ScanBuffer.Clear();

            // The newest summon is left out of every group and uses one kept slot. Example: with a
            // limit of 2, a newest id, and 3 older summons, keep is 1 and excess is 2, so the two
            // oldest are removed. With a limit of 0, keep stays 0 and the newest itself is spared.
            bool hasNewest = !newest.IsNone();
            int removed = 0;

            for (int limitIndex = 0; limitIndex < limits.Count; limitIndex++)
            {
                var limit = limits[limitIndex];
                GroupBuffer.Clear();
                for (int i = 0; i < OwnedBuffer.Count; i++)
                {
                    ZDO zdo = OwnedBuffer[i];
                    if (hasNewest && zdo.m_uid == newest)
                        continue;
                    if (!string.Equals(SummonerZdoScan.GetSummonPrefab(zdo), limit.Prefab, System.StringComparison.Ordinal))
                        continue;
                    GroupBuffer.Add(zdo);
                }

                int keep = Mathf.Max(0, limit.MaxInstances - (hasNewest ? 1 : 0));
                int excess = GroupBuffer.Count - keep;
                if (excess <= 0)
                    continue;

                // Sorting by spawn time puts the oldest first. A summon with no spawn time sorts
                // last and is removed last.
                GroupBuffer.Sort(CompareSpawnTime);
                for (int i = 0; i < excess; i++)
                {
                    // Only successful removals are counted, and that count decides whether the
                    // limit message is shown.
                    if (SummonerRemoval.TryRemoveZdo(GroupBuffer[i], SummonerRemovalReason.ProgressionLimit))
                        removed++;
                }
            }

            GroupBuffer.Clear();
            OwnedBuffer.Clear();
            return removed;
        }

        private static int CompareSpawnTime(ZDO a, ZDO b)
        {
            return GetSpawnTicks(a).CompareTo(GetSpawnTicks(b));
        }

        private static long GetSpawnTicks(ZDO zdo)
        {
            long ticks = zdo.GetLong(ZDOVars.s_spawnTime, 0L);
            return ticks > 0 ? ticks : long.MaxValue;
        }

        private sealed class ParsedProgression
        {
            internal string Raw = string.Empty;
            internal bool Valid;
            internal List<SummonerProgressionEntry> Entries = new();
        }

        private readonly struct SummonLimit
        {
            internal readonly string Prefab;
            internal readonly int MaxInstances;

            internal SummonLimit(string prefab, int maxInstances)
            {
                Prefab = prefab;
                // Negative limits are clamped to 0, which removes every instance of that prefab.
                MaxInstances = maxInstances < 0 ? 0 : maxInstances;
            }
        }

        private static bool TryResolveOwner(Player p, out string? steamId, out string? ownerName)
        {
            return SummonerOwnerIdentity.TryGetSteamIdentity(p, out steamId, out ownerName);
        }
    }
}
