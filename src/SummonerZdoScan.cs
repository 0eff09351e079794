/*
 * Answers whether a ZDO's prefab hash belongs to a registered summon and resolves the summon's
 * prefab name. It builds lookup tables lazily from the registry keys on first use, and Collect
 * copies from a separate index.
 */
using System.Collections.Generic;

namespace Vikings_Summoner;

internal static class SummonerZdoScan
{
    private static HashSet<int> _prefabHashes;
    private static Dictionary<int, string> _prefabNames;

    private static void EnsureBuilt()
    {
        // The tables are built once, so registry keys added after the first call are not seen.
        if (_prefabHashes != null && _prefabNames != null)
            return;

        var hashes = new HashSet<int>();
        var names = new Dictionary<int, string>();
        foreach (var key in SummonerRegistry.All.Keys)
        {
            var hash = key.GetStableHashCode();
            hashes.Add(hash);
            // If two keys share a stable hash, the later key's name wins.
            names[hash] = key;
        }

        _prefabHashes = hashes;
        _prefabNames = names;
    }

    internal static bool IsSummonPrefab(int prefabHash)
    {
        // A zero hash returns false without building the tables.
        if (prefabHash == 0)
            return false;
        EnsureBuilt();
        return _prefabHashes.Contains(prefabHash);
    }

    /// <summary>Session-wide summon instance index — does not scan every ZDO in the world.</summary>
    internal static void Collect(List<ZDO> result) => SummonerZdoIndex.CopyTo(result);

    internal static string GetSummonPrefab(ZDO zdo)
    {
        var custom = zdo.GetString("VS_SummonPrefab", string.Empty);
        // A non-blank stored name takes precedence over the hash lookup; unknown hashes yield an
        // empty string.
        if (!string.IsNullOrWhiteSpace(custom))
            return custom;
        EnsureBuilt();
        return _prefabNames.TryGetValue(zdo.GetPrefab(), out var name) ? name : string.Empty;
    }
}
