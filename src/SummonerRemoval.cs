/*
 * Removes summoned creatures across the network and plays their unsummon effect. Each removal
 * first sets a removing flag on the ZDO, so later requests for the same summon are ignored. The
 * effect plays unless the reason is death cleanup, and then the object is destroyed. TryRemove
 * works on a loaded object and needs ownership, which only the server may claim. TryRemoveZdo
 * hands off to TryRemove when the instance is loaded; otherwise, on the server only, it destroys
 * the ZDO directly. RPC_UnsummonFx runs on each receiving peer and shows the effect on its local
 * copy.
 */
using UnityEngine;

namespace Vikings_Summoner;

/// <summary>
/// Summon-initiated removal only: smooth unsummon FX, then ZNet destroy.
/// </summary>
internal static class SummonerRemoval
{
    /// <summary>
    /// Both removal paths check this flag before anything else, so a second request for the same
    /// summon returns false and the effect plays only once.
    /// </summary>
    internal const string ZdoRemoving = "vs_summon_removing";
    /// <summary>
    /// RPC_UnsummonFx must be registered under this name for broadcasts to reach it.
    /// </summary>
    internal const string RpcUnsummonFx = "VS_RPC_UnsummonFx";

    /// <summary>Removes a locally loaded summon (must own ZNetView). Plays unsummon VFX once per removal.</summary>
    internal static bool TryRemove(GameObject go, SummonerRemovalReason reason)
    {
        if (!go) return false;
        if (!go.TryGetComponent<SummonerMarker>(out _)) return false;
        var znv = go.GetComponent<ZNetView>();
        if (znv == null || !znv.IsValid()) return false;
        var zdo = znv.GetZDO();
        if (zdo == null) return false;
        if (zdo.GetBool(ZdoRemoving, false)) return false;

        // Only the server takes ownership here; a client that is not the owner fails the next
        // check and returns false.
        if (!znv.IsOwner() && ZNet.instance != null && ZNet.instance.IsServer())
            znv.ClaimOwnership();
        if (!znv.IsOwner()) return false;

        zdo.Set(ZdoRemoving, true);

        if (reason != SummonerRemovalReason.DeathCleanup)
        {
            // The broadcast goes to every peer, this one included, so the effect is not also
            // played locally; without routed RPC it is played only here.
            if (ZRoutedRpc.instance != null)
            {
                BroadcastUnsummonFx(zdo);
            }
            else
            {
                var profile = go.GetComponent<SummonerVfxProfile>();
                if (profile != null && profile.UnSummonEffect != null && profile.UnSummonEffect.HasEffects())
                    profile.UnSummonEffect.Create(go.transform.position, go.transform.rotation, null, 1f, -1);
            }
        }

        if (ZNetScene.instance != null)
            ZNetScene.instance.Destroy(go);
        else
            znv.Destroy();

        return true;
    }

    /// <summary>Server/host: remove a summon by ZDO (instance may be discovered later on the owning client).</summary>
    internal static bool TryRemoveZdo(ZDO zdo, SummonerRemovalReason reason)
    {
        if (zdo == null) return false;
        if (zdo.GetBool(ZdoRemoving, false)) return false;

        // A loaded instance goes through TryRemove so the ownership and effect rules match that
        // path.
        var loaded = ZNetScene.instance != null ? ZNetScene.instance.FindInstance(zdo) : null;
        if (loaded != null && loaded.IsValid())
            return TryRemove(loaded.gameObject, reason);

        if (ZNet.instance == null || !ZNet.instance.IsServer())
            return false;
        if (ZDOMan.instance == null)
            return false;

        // The server takes the ZDO before flagging and destroying it.
        if (!zdo.IsOwner())
            zdo.SetOwner(ZDOMan.GetSessionID());

        zdo.Set(ZdoRemoving, true);

        // Position and prefab are read from the ZDO here, before DestroyZDO runs.
        if (reason != SummonerRemovalReason.DeathCleanup)
            BroadcastUnsummonFx(zdo);

        ZDOMan.instance.DestroyZDO(zdo);
        return true;
    }

    private static void BroadcastUnsummonFx(ZDO zdo)
    {
        if (ZRoutedRpc.instance == null)
            return;
        ZRoutedRpc.instance.InvokeRoutedRPC(
            ZRoutedRpc.Everybody,
            RpcUnsummonFx,
            zdo.m_uid,
            zdo.GetPosition(),
            zdo.GetPrefab());
    }

    internal static void RPC_UnsummonFx(long sender, ZDOID uid, Vector3 position, int prefabHash)
    {
        // Headless processes show no visuals.
        if (Application.isBatchMode)
            return;
        if (ZRoutedRpc.instance == null)
            return;
        if (ZNetScene.instance == null)
            return;
        if (!SummonerZdoScan.IsSummonPrefab(prefabHash))
            return;

        var prefab = ZNetScene.instance.GetPrefab(prefabHash);
        if (!prefab)
            return;

        var profile = prefab.GetComponent<SummonerVfxProfile>();
        if (profile == null || profile.UnSummonEffect == null || !profile.UnSummonEffect.HasEffects())
            return;

        var go = ZNetScene.instance.FindInstance(uid);
        if (!go)
            return;

        // Messages from this peer or the server are accepted. Any other sender must own the
        // summon's ZDO, so a peer can only trigger the effect for summons it owns.
        var fromHost = sender == ZRoutedRpc.instance.m_id ||
                       sender == ZRoutedRpc.instance.GetServerPeerID();
        if (!fromHost)
        {
            var znv = go.GetComponent<ZNetView>();
            var zdo = znv != null && znv.IsValid() ? znv.GetZDO() : null;
            if (zdo == null || zdo.GetOwner() != sender)
                return;
        }

        // The effect uses the local instance's transform, not the position that was sent.
        profile.UnSummonEffect.Create(go.transform.position, go.transform.rotation, null, 1f, -1);
    }
}
