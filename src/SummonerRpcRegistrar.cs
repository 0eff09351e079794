/*
 * Attaches a registrar to ZNet when ZNet wakes up. The registrar checks every 0.25 s until
 * ZRoutedRpc.instance exists, then registers the mod's four routed RPCs in one pass and switches
 * itself off. The registered names must match the names that senders use, such as
 * SummonerOwnerCleanup.RpcRemoveOwnedSummons.
 */
using HarmonyLib;
using UnityEngine;

namespace Vikings_Summoner
{
    [HarmonyPatch(typeof(ZNet), "Awake")]
    internal static class ZNet_Awake_RegisterRpcs_Patch
    {
        private static void Postfix(ZNet __instance)
        {
            if (__instance == null) return;

            // Adds at most one registrar to each ZNet object.
            if (!__instance.GetComponent<SummonerRpcRegistrar>())
                __instance.gameObject.AddComponent<SummonerRpcRegistrar>();
        }
    }

    internal sealed class SummonerRpcRegistrar : MonoBehaviour
    {
        private bool _registered;
        private float _tick;

        private void Update()
        {
            if (_registered)
            {
                enabled = false;
                return;
            }

            _tick -= Time.deltaTime;
            if (_tick > 0f) return;

            // Because _tick starts at 0, the first check happens on the first frame. Later checks
            // come every 0.25 s until the RPC system exists.
            _tick = 0.25f;
            if (ZRoutedRpc.instance == null) return;

            ZRoutedRpc.instance.Register<string, int>(
                SummonerOwnerCleanup.RpcRemoveOwnedSummons,
                SummonerOwnerCleanup.RPC_RemoveOwnedSummons);

            ZRoutedRpc.instance.Register<ZPackage>(
                "VS_RPC_EnforceSummonLimits",
                SummonerProgression.RPC_EnforceSummonLimits);

            ZRoutedRpc.instance.Register(
                "VS_RPC_SummonLimitReached",
                SummonerProgression.RPC_SummonLimitReached);

            ZRoutedRpc.instance.Register<ZDOID, Vector3, int>(
                "VS_RPC_UnsummonFx",
                SummonerRemoval.RPC_UnsummonFx);

            // All four RPCs are registered in the same frame. Switching the component off stops
            // Update from running again.
            _registered = true;
            enabled = false;
        }
    }
}
