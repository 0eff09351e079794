using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vikings_Summoner
{
    /// <summary>
    /// Lookup of online players keyed by the platform id from the live player list. On a dedicated
    /// server Player.m_localPlayer is null, so this enumerates Player.GetAllPlayers() and resolves
    /// each character ZDO back to its sender via ZNet.GetPeer.
    /// </summary>
    internal static class SummonerPlayerCache
    {
        private const float RefreshInterval = 1.0f;

        private static readonly Dictionary<string, Player> ByPlatformId =
            new(StringComparer.Ordinal);

        private static float _nextRefresh;
        /// <summary>
        /// -1 can never equal a real count, so the first Find always builds the map.
        /// </summary>
        private static int _playerCount = -1;

        /// <summary>
        /// Resolves the player by stored platform id, confirming via the optional runtime player id.
        /// </summary>
        internal static Player? Find(string? platformId, long playerId)
        {
            if (string.IsNullOrEmpty(platformId))
                return null;

            Refresh();

            Player? player;
            // The Unity null check also rejects players destroyed since the last rebuild.
            if (!ByPlatformId.TryGetValue(platformId, out player) || !player)
                return null;

            if (!SummonerOwnerIdentity.PlayerIdMatches(playerId, player.GetPlayerID()))
                return null;

            return player;
        }

        private static void Refresh()
        {
            List<Player> players = Player.GetAllPlayers();
            float now = Time.time;
            // The map is rebuilt at most once per interval unless the player count changes.
            // Swapping one player for another keeps the count the same, so the map stays stale
            // until the interval passes.
            if (now < _nextRefresh && players.Count == _playerCount)
                return;

            _nextRefresh = now + RefreshInterval;
            _playerCount = players.Count;
            ByPlatformId.Clear();

            for (int i = 0; i < players.Count; i++)
            {
                Player? player = players[i];
                if (player == null)
                    continue;
                if (!SummonerOwnerIdentity.TryGetSteamIdentity(player, out var id, out _))
                    continue;

                // If two players resolve to the same platform id, the later one wins.
                ByPlatformId[id] = player;
            }
        }
    }
}
