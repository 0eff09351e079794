/*
 * Resolves who owns a summon by taking platform ids from ZNet's player list and runtime player ids
 * from character ZDOs, then comparing them with the VS_OwnerSteamID and VS_OwnerID values stored
 * on a summon's ZDO. Every id passes through NormalizeOwnerId before it is compared, so blank
 * values become empty and padded values still match. Identity can be resolved from a Player, from
 * a network sender id, or from a ZDO back to a Player through SummonerPlayerCache. RepairOwnerZDO
 * writes the resolved identity back onto a ZDO that this peer owns or, as the server, claims.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Vikings_Summoner
{
    /// <summary>
    /// Canonical resolution of a player's platform id (Steam/Xbox/PS) and runtime ZNet player id.
    /// </summary>
    internal static class SummonerOwnerIdentity
    {
        /// <summary>
        /// Resolves the owner's platform id and safe display name. Prefers the character-ZDO sender
        /// mapping; falls back to the local platform user on the owner's client.
        /// </summary>
        internal static bool TryGetSteamIdentity(Player? player, out string steamId, out string playerName)
        {
            steamId = string.Empty;
            playerName = string.Empty;
            if (player == null)
                return false;

            playerName = GetSafePlayerName(player);
            // A matching player-list entry takes precedence even for the local player. The local
            // UserInfo is only used when no entry matches this character.
            if (TryGetSteamIdByCharacterZdo(player, out steamId))
            {
                steamId = NormalizeOwnerId(steamId);
                return !string.IsNullOrWhiteSpace(steamId);
            }

            if (player == Player.m_localPlayer)
            {
                UserInfo local = UserInfo.GetLocalUser();
                steamId = NormalizeOwnerId(local.UserId.ToString());
                if (!string.IsNullOrWhiteSpace(local.Name))
                    playerName = local.Name;
                return !string.IsNullOrWhiteSpace(steamId);
            }

            return false;
        }

        /// <summary>
        /// Resolves the full owner identity: platform id + runtime player id, used for strong ZDO validation.
        /// </summary>
        internal static bool TryGetOwnerIdentity(Player? player, out string platformId, out long playerId)
        {
            playerId = 0;
            if (!TryGetSteamIdentity(player, out platformId, out var _))
                return false;

            // player is non-null here because TryGetSteamIdentity returns false for null. The
            // runtime id can still be 0, which PlayerIdMatches treats as matching anything.
            playerId = player!.GetPlayerID();
            return true;
        }

        /// <summary>
        /// Player ids are a scope guard only (they can be 0); a mismatch only rejected when both are non-zero.
        /// </summary>
        internal static bool PlayerIdMatches(long storedPlayerId, long playerId)
        {
            // Example: stored 0 with 42 gives true, stored 17 with 42 gives false, and 42 with 42
            // gives true.
            if (storedPlayerId != 0 && playerId != 0)
                return storedPlayerId == playerId;
            return true;
        }

        /// <summary>
        /// Canonical owner check on the ZDO's platform-id custom data: VS_OwnerSteamID + VS_OwnerID must match.
        /// </summary>
        internal static bool IsSameOwner(ZDO? zdo, string? platformId, long playerId)
        {
            if (zdo == null)
                return false;

            string stored = NormalizeOwnerId(zdo.GetString("VS_OwnerSteamID", string.Empty));
            string expected = NormalizeOwnerId(platformId);
            // A blank value on either side fails the check, so a ZDO with no stored platform id
            // belongs to no one.
            if (string.IsNullOrWhiteSpace(stored) || string.IsNullOrWhiteSpace(expected))
                return false;

            if (!string.Equals(stored, expected, System.StringComparison.Ordinal))
                return false;

            return PlayerIdMatches(zdo.GetLong("VS_OwnerID", 0L), playerId);
        }

        /// <summary>
        /// Resolves the owning player from the ZDO's stored platform id + runtime player id.
        /// </summary>
        internal static Player? FindOwnerPlayer(ZDO? zdo)
        {
            if (zdo == null)
                return null;

            string platformId = NormalizeOwnerId(zdo.GetString("VS_OwnerSteamID", string.Empty));
            if (platformId.Length == 0)
                return null;

            // Find also applies PlayerIdMatches, so a stored VS_OwnerID of 0 accepts any player
            // with that platform id.
            return SummonerPlayerCache.Find(platformId, zdo.GetLong("VS_OwnerID", 0L));
        }

        /// <summary>
        /// Resolves peer's platform id + runtime player id from the server player list and character ZDO.
        /// </summary>
        internal static bool TryGetPeerIdentity(ZNetPeer? peer, out string platformId, out long playerId)
        {
            platformId = string.Empty;
            playerId = 0;
            if (peer == null || ZNet.instance == null)
                return false;

            // A peer without a character cannot be matched to any player-list entry.
            if (peer.m_characterID.IsNone())
                return false;

            List<ZNet.PlayerInfo> players = ZNet.instance.GetPlayerList();
            if (players == null)
                return false;

            for (int i = 0; i < players.Count; i++)
            {
                var info = players[i];
                if (info.m_characterID != peer.m_characterID)
                    continue;

                platformId = NormalizeOwnerId(info.m_userInfo.m_id.ToString());
                // The player id comes from the character ZDO and is 0 when that ZDO isn't found,
                // yet the call still succeeds if the platform id is present.
                playerId = GetCharacterPlayerId(peer);
                return !string.IsNullOrWhiteSpace(platformId);
            }

            return false;
        }

        /// <summary>
        /// Runtime player id stored on the sender's character ZDO.
        /// </summary>
        private static long GetCharacterPlayerId(ZNetPeer peer)
        {
            if (peer.m_characterID.IsNone() || ZDOMan.instance == null)
                return 0;
            ZDO? zdo = ZDOMan.instance.GetZDO(peer.m_characterID);
            return zdo?.GetLong(ZDOVars.s_playerID, 0) ?? 0;
        }

        /// <summary>
        /// Sender identity from the server's peer + player list: platform id + runtime player id.
        /// </summary>
        internal static bool TryGetSenderIdentity(long sender, out string platformId, out long playerId)
        {
            platformId = string.Empty;
            playerId = 0;
            if (ZNet.instance == null)
                return false;

            ZNetPeer? peer = ZNet.instance.GetPeer(sender);
            return peer != null && TryGetPeerIdentity(peer, out platformId, out playerId);
        }

        /// <summary>
        /// Sender is the summon's owner or is debug-flying.
        /// </summary>
        internal static bool IsSenderOwnerOrDebugFlying(long sender, ZDO? zdo)
        {
            if (zdo == null || ZNet.instance == null)
                return false;

            // A request from this session's own id is checked against the local player instead of
            // the player list.
            if (sender == ZDOMan.GetSessionID())
            {
                Player? localPlayer = Player.m_localPlayer;
                if (localPlayer == null)
                    return false;

                if (localPlayer.IsDebugFlying())
                    return true;

                return TryGetOwnerIdentity(localPlayer, out var localPlatformId, out var localPlayerId) &&
                       IsSameOwner(zdo, localPlatformId, localPlayerId);
            }

            List<ZNet.PlayerInfo> players = ZNet.instance.GetPlayerList();
            if (players == null)
                return false;

            for (int i = 0; i < players.Count; i++)
            {
                var info = players[i];
                if (info.m_characterID.IsNone())
                    continue;

                // Entries are matched by comparing the UserID of their character ZDOID with the
                // sender id. The first match decides the result, and later entries are never
                // examined.
                if (info.m_characterID.UserID != sender)
                    continue;

                Player? player = FindPlayerByCharacterId(info.m_characterID);
                if (player != null && player.IsDebugFlying())
                    return true;

                string playerPlatformId = NormalizeOwnerId(info.m_userInfo.m_id.ToString());
                long senderPlayerId = 0;
                // On the server the player id is read from the peer's character ZDO. On a client
                // it comes from the loaded Player, or stays 0 when that Player isn't loaded,
                // leaving only the platform id to match.
                if (ZNet.instance.IsServer())
                {
                    ZNetPeer? peer = ZNet.instance.GetPeer(sender);
                    if (peer != null)
                        senderPlayerId = GetCharacterPlayerId(peer);
                }
                else if (player != null)
                {
                    senderPlayerId = player.GetPlayerID();
                }

                return IsSameOwner(zdo, playerPlatformId, senderPlayerId);
            }

            return false;
        }

        private static Player? FindPlayerByCharacterId(ZDOID characterId)
        {
            List<Player> players = Player.GetAllPlayers();
            for (int i = 0; i < players.Count; i++)
            {
                Player? player = players[i];
                if (player == null)
                    continue;

                ZNetView? nview = player.m_nview;
                if (nview == null || !nview.IsValid())
                    continue;

                if (nview.GetZDO().m_uid == characterId)
                    return player;
            }

            return null;
        }

        internal static void RepairOwnerZDO(ZNetView nview, ZDO zdo, string? steamId, string? playerName)
        {
            if (nview == null || zdo == null)
                return;

            steamId = NormalizeOwnerId(steamId);
            if (string.IsNullOrWhiteSpace(steamId))
                return;

            // Only the server claims ownership it lacks. A client that isn't the owner returns
            // without writing anything.
            if (!nview.IsOwner() && ZNet.instance != null && ZNet.instance.IsServer())
                nview.ClaimOwnership();

            if (!nview.IsOwner())
                return;

            // Each field is written only when its value differs from the stored one.
            if (!string.Equals(NormalizeOwnerId(zdo.GetString("VS_OwnerSteamID", string.Empty)), steamId, System.StringComparison.Ordinal))
                zdo.Set("VS_OwnerSteamID", steamId);

            if (!string.IsNullOrWhiteSpace(playerName) &&
                !string.Equals(zdo.GetString("VS_OwnerName", string.Empty), playerName, System.StringComparison.Ordinal))
                zdo.Set("VS_OwnerName", playerName);

            // The follow value is set to the owner's name as well, so the summon's follow target
            // tracks the same name written to VS_OwnerName.
            if (!string.IsNullOrWhiteSpace(playerName) &&
                !string.Equals(
                    zdo.GetString(ZDOVars.s_follow, string.Empty),
                    playerName,
                    System.StringComparison.Ordinal))
                zdo.Set(ZDOVars.s_follow, playerName!);
        }

        internal static string NormalizeOwnerId(string? id)
        {
            // Example: " 7656 " becomes "7656", and null or "   " becomes the empty string.
            return string.IsNullOrWhiteSpace(id) ? string.Empty : id.Trim();
        }

        private static bool TryGetSteamIdByCharacterZdo(Player? player, out string steamId)
        {
            steamId = string.Empty;
            if (player == null)
                return false;

            if (ZNet.instance == null)
                return false;

            ZNetView nview = player.m_nview;
            if (nview == null || !nview.IsValid())
                return false;

            var zdo = nview.GetZDO();
            if (zdo == null)
                return false;

            ZDOID characterId = zdo.m_uid;
            if (characterId.IsNone())
                return false;

            List<ZNet.PlayerInfo> players = ZNet.instance.GetPlayerList();
            if (players == null || players.Count == 0)
                return false;

            for (int i = 0; i < players.Count; i++)
            {
                var info = players[i];
                if (info.m_characterID.IsNone())
                    continue;

                if (info.m_characterID != characterId)
                    continue;

                steamId = NormalizeOwnerId(info.m_userInfo.m_id.ToString());
                return !string.IsNullOrWhiteSpace(steamId);
            }

            return false;
        }

        internal static string GetSafePlayerName(Player player)
        {
            var result = player.GetPlayerName();
            // A name of "..." is treated like a blank name and replaced with the hover name.
            if (string.IsNullOrWhiteSpace(result) || result == "...")
                result = player.GetHoverName();
            return result;
        }
    }
}
