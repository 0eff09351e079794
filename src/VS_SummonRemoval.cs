/*
 * Removes summon objects over the network. TryRemove acts only on marked objects with a valid ZDO
 * that it owns or, on the server, can claim. It flags the ZDO as removing with a timestamp, plays
 * the unsummon effect unless the reason is death cleanup, and destroys the object. TryForceDestroy
 * makes the same ownership checks but destroys the object without flags or effects.
 */
using UnityEngine;

namespace Vikings_Summoner
{
    internal static class VS_SummonRemoval
    {
        internal const string ZdoRemoving = "vs_summon_removing";
        internal const string ZdoRemovingAtTicks = "vs_summon_removing_at";

        internal static bool TryRemove(GameObject go, VS_SummonRemovalReason reason)
        {
            if (!go)
                return false;

            if (!go.TryGetComponent<VS_SummonMarker>(out _))
                return false;

            ZNetView netView = go.GetComponent<ZNetView>();
            if (netView == null || !netView.IsValid())
                return false;

            ZDO zdo = netView.GetZDO();
            if (zdo == null)
                return false;

            // A summon that is already flagged is refused, so repeated calls from several paths
            // remove it and play the effect only once.
            if (zdo.GetBool(ZdoRemoving, false))
                return false;

            // Only the server takes ownership; a client that does not own the object gets false
            // and leaves it in place.
            if (!netView.IsOwner() && ZNet.instance != null && ZNet.instance.IsServer())
                netView.ClaimOwnership();

            if (!netView.IsOwner())
                return false;

            // The flags are written before the destroy, so code reading the ZDO, such as the
            // summon count, skips this summon at once.
            zdo.Set(ZdoRemoving, true);
            zdo.Set(ZdoRemovingAtTicks, VS_SummonTime.NowTicks());

            var vfx = go.GetComponent<VS_SummonVfxProfile>();
            if (reason != VS_SummonRemovalReason.DeathCleanup &&
                vfx != null &&
                vfx.UnSummonEffect != null &&
                vfx.UnSummonEffect.HasEffects())
            {
                vfx.UnSummonEffect.Create(go.transform.position, go.transform.rotation, null, 1.0f, -1, default);
            }

            if (ZNetScene.instance != null)
                ZNetScene.instance.Destroy(go);
            else
                netView.Destroy();

            return true;
        }

        internal static bool TryRemove(Component? c, VS_SummonRemovalReason reason)
        {
            return c != null && TryRemove(c.gameObject, reason);
        }

        internal static bool TryForceDestroy(GameObject go)
        {
            if (!go)
                return false;

            if (!go.TryGetComponent<VS_SummonMarker>(out _))
                return false;

            ZNetView netView = go.GetComponent<ZNetView>();
            if (netView == null || !netView.IsValid())
                return false;

            if (!netView.IsOwner() && ZNet.instance != null && ZNet.instance.IsServer())
                netView.ClaimOwnership();

            if (!netView.IsOwner())
                return false;

            if (ZNetScene.instance != null)
                ZNetScene.instance.Destroy(go);
            else
                netView.Destroy();

            return true;
        }
    }
}
