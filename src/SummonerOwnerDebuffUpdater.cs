/*
 * Attaches a per-player component that calls SummonerOwnerDebuff.UpdateDebuff about once per
 * second for the local, living player whose owner identity resolves, and removes the regen debuff
 * status effect when the component is destroyed. Harmony postfixes add the debuff to ObjectDB
 * after its Awake, and attach the updater through EnsureUpdater after both SetPlayerID and Start.
 */
using HarmonyLib;
using UnityEngine;

namespace Vikings_Summoner
{
    internal sealed class SummonerOwnerDebuffUpdater : MonoBehaviour
    {
        private const float UpdateInterval = 1f;

        private Player? _player;
        private float _tick;

        private void Awake()
        {
            _player = GetComponent<Player>();
            _tick = 0f;
        }

        private void Update()
        {
            if (_player == null)
                return;

            if (_player != Player.m_localPlayer)
                return;

            if (_player.IsDead())
                return;

            // The countdown is reset only after the identity check passes, so an unresolved
            // identity is retried on every frame rather than once per second.
            _tick -= Time.deltaTime;
            if (_tick > 0f)
                return;

            if (!SummonerOwnerDebuff.HasValidOwnerIdentity(_player))
                return;

            _tick = UpdateInterval;
            SummonerOwnerDebuff.UpdateDebuff(_player);
        }

        private void OnDestroy()
        {
            // The effect is removed by the stable hash of its name, and the null-conditionals do
            // nothing when Awake found no Player.
            _player?.m_seman?.RemoveStatusEffect(
                "SE_VS_SummonOwnerRegenDebuff".GetStableHashCode(),
                quiet: true);
        }
    }

    [HarmonyPatch(typeof(ObjectDB), "Awake")]
    internal static class ObjectDB_Awake_OwnerDebuff_Patch
    {
        private static void Postfix()
        {
            SummonerOwnerDebuff.EnsureInObjectDb();
        }
    }

    [HarmonyPatch(typeof(Player), nameof(Player.SetPlayerID), typeof(long), typeof(string))]
    internal static class Player_SetPlayerID_OwnerDebuff_Patch
    {
        private static void Postfix(Player __instance, long playerID, string name)
        {
            if (__instance == null)
                return;

            SummonerOwnerDebuff.EnsureUpdater(__instance);
        }
    }

    [HarmonyPatch(typeof(Player), nameof(Player.Start))]
    internal static class Player_Start_OwnerDebuff_Patch
    {
        private static void Postfix(Player __instance)
        {
            SummonerOwnerDebuff.EnsureUpdater(__instance);
        }
    }
}
