/*
 * Removes a player's summons when that player dies, teleports or disconnects. Death and teleport
 * are handled only for the local player: a server removes the summons directly, while a client
 * removes the ones it has loaded and then sends a routed RPC so the server removes the rest by
 * ZDO. Disconnects are handled on the server from the peer's identity. The RPC handler accepts
 * only the death and teleport reasons, and only when the named owner matches the sender.
 */
using System;
using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;

namespace Vikings_Summoner
{
    [HarmonyPatch(typeof(Player), "OnDeath")]
    internal static class Player_OnDeath_RemoveOwnedSummons_Patch
    {
        private static void Postfix(Player __instance)
        {
            if (__instance == null) return;
            // Only the local player's own death starts a cleanup, so each client asks for removal
            // of its own summons only.
            if (__instance != Player.m_localPlayer) return;

            SummonerOwnerCleanup.RequestRemoveOwnedSummons(__instance, SummonerRemovalReason.OwnerDeath);
        }
    }

    [HarmonyPatch(typeof(Player), nameof(Player.TeleportTo), new Type[] { typeof(Vector3), typeof(Quaternion), typeof(bool) })]
    internal static class Player_TeleportTo_RemoveOwnedSummons_Patch
    {
        private static void Postfix(Player __instance, bool __result)
        {
            // A failed teleport leaves the summons in place.
            if (!__result || __instance == null) return;
            if (__instance != Player.m_localPlayer) return;

            SummonerOwnerCleanup.RequestRemoveOwnedSummons(__instance, SummonerRemovalReason.OwnerTeleport);
        }
    }

    [HarmonyPatch(typeof(ZNet), "Disconnect", new Type[] { typeof(ZNetPeer) })]
    internal static class ZNet_Disconnect_RemoveOwnedSummons_Patch
    {
        // Runs as a prefix, before the game's own disconnect handling, and only on the server.
        private static void Prefix(ZNet __instance, ZNetPeer peer)
        {
            if (__instance == null || peer == null) return;
            if (!__instance.IsServer()) return;

            string steamId;
            long playerId;
            if (!SummonerOwnerIdentity.TryGetPeerIdentity(peer, out steamId, out playerId)) return;

            SummonerOwnerCleanup.RemoveOwnedSummonsOnServer(steamId, playerId, SummonerRemovalReason.OwnerLogout);
        }
    }

    internal static class SummonerOwnerCleanup
    {
        internal const string RpcRemoveOwnedSummons = "VS_RPC_RemoveOwnedSummons";

        internal static void RequestRemoveOwnedSummons(Player owner, SummonerRemovalReason reason)
        {
            if (owner == null) return;

            string steamId;
            long playerId;
            if (!SummonerOwnerIdentity.TryGetOwnerIdentity(owner, out steamId, out playerId)) return;

            // The id is normalized here so that it matches the normalized id the RPC handler
            // compares against.
            steamId = SummonerOwnerIdentity.NormalizeOwnerId(steamId);
            if (string.IsNullOrWhiteSpace(steamId)) return;

            if (SummonerState.IsServer())
            {
                RemoveOwnedSummonsOnServer(steamId, playerId, reason);
                return;
            }

            // Summons loaded on this client are removed at once, and the server is then asked to
            // remove the rest.
            RemoveLoadedOwnedSummons(steamId, playerId, reason);

            if (ZRoutedRpc.instance == null) return;
            ZRoutedRpc.instance.InvokeRoutedRPC(RpcRemoveOwnedSummons, steamId, (int)reason);
        }

        internal static void RPC_RemoveOwnedSummons(long sender, string steamId, int reason)
        {
            if (!SummonerState.IsServer()) return;

            steamId = SummonerOwnerIdentity.NormalizeOwnerId(steamId);
            if (string.IsNullOrWhiteSpace(steamId)) return;

            // Clients can ask for removal only on death or teleport. Removal on logout comes only
            // from the server's disconnect patch.
            if (reason != (int)SummonerRemovalReason.OwnerDeath
                && reason != (int)SummonerRemovalReason.OwnerTeleport)
                return;

            string senderSteamId;
            long senderPlayerId;
            if (!SummonerOwnerIdentity.TryGetSenderIdentity(sender, out senderSteamId, out senderPlayerId)) return;
            // Compares normalized ids exactly, so a client cannot get another player's summons
            // removed.
            if (!string.Equals(steamId, senderSteamId, StringComparison.Ordinal)) return;

            // The sender is passed as skipZdoOwner, so ZDOs currently owned by that peer are
            // skipped in the server scan.
            RemoveOwnedSummonsOnServer(senderSteamId, senderPlayerId, (SummonerRemovalReason)reason, sender);
        }

        /// <summary>
        /// Works in two passes: it first gathers matching ZDOs into RemoveBuffer, then removes
        /// them, so no removal happens while the scan is running. ZDOs already flagged
        /// "vs_summon_removing" are skipped.
        /// </summary>
        internal static void RemoveOwnedSummonsOnServer(
            string steamId,
            long playerId,
            SummonerRemovalReason reason,
            long skipZdoOwner = 0)
        {
            if (string.IsNullOrWhiteSpace(steamId)) return;
            if (!SummonerState.IsServer()) return;

            SummonerZdoScan.Collect(ScanBuffer);
            RemoveBuffer.Clear();

            for (int i = 0; i < ScanBuffer.Count; i++)
            {
                ZDO zdo = ScanBuffer[i];

                if (zdo.GetBool("vs_summon_removing", false)) continue;
                if (skipZdoOwner != 0L && zdo.GetOwner() == skipZdoOwner) continue;
                if (!SummonerOwnerIdentity.IsSameOwner(zdo, steamId, playerId)) continue;

                RemoveBuffer.Add(zdo);
            }

            ScanBuffer.Clear();

            for (int i = 0; i < RemoveBuffer.Count; i++)
                SummonerRemoval.TryRemoveZdo(RemoveBuffer[i], reason);

            RemoveBuffer.Clear();
        }

        private static void RemoveLoadedOwnedSummons(string steamId, long playerId, SummonerRemovalReason reason)
        {
            List<SummonerMarker> active = SummonerMarker.Active;

            // Walks backward because removal can disable a marker, and disabling swaps the last
            // entry into that slot. Going backward, that last entry has already been visited, so
            // no marker is skipped.
            for (int i = active.Count - 1; i >= 0; i--)
            {
                SummonerMarker marker = active[i];
                if (!marker) continue;

                Character character = marker.Creature;
                if (character == null || character.IsDead()) continue;

                ZDO zdo = marker.GetZDO();
                if (zdo == null) continue;
                if (!SummonerOwnerIdentity.IsSameOwner(zdo, steamId, playerId)) continue;

                SummonerRemoval.TryRemove(marker.gameObject, reason);
            }
        }

        private static readonly List<ZDO> ScanBuffer = new List<ZDO>();
        private static readonly List<ZDO> RemoveBuffer = new List<ZDO>();
    }
}
