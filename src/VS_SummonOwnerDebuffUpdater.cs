/*
 * Runs UpdateDebuff for its own player about once a second, skipping frames while the player is
 * dead or lacks a resolvable Steam identity. When the component is destroyed, it removes the regen
 * debuff.
 */
using UnityEngine;

namespace Vikings_Summoner
{
    internal sealed class VS_SummonOwnerDebuffUpdater : MonoBehaviour
    {
        private const float UpdateInterval = 1f;

        private Player? _player;
        private float _tick;

        private void Awake()
        {
            _player = GetComponent<Player>();
            // Starting at zero makes the first eligible frame update at once.
            _tick = 0f;
        }

        private void Update()
        {
            if (_player == null)
                return;

            if (_player.IsDead())
                return;

            // Only update debuffs for players with valid Steam identity.
            if (!VS_SummonOwnerDebuffRuntime.HasValidOwnerIdentity(_player))
                return;

            // The countdown pauses while frames are skipped, since the early returns come before
            // it.
            _tick -= Time.deltaTime;
            if (_tick > 0f)
                return;

            _tick = UpdateInterval;
            VS_SummonOwnerDebuffRuntime.UpdateDebuff(_player);
        }

        private void OnDestroy()
        {
            if (_player?.m_seman != null)
                _player.m_seman.RemoveStatusEffect("SE_VS_SummonOwnerRegenDebuff".GetStableHashCode(), true);
        }
    }
}
