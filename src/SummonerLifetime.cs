/*
 * Gives a summoned creature a lifetime that other peers can also see, by storing its start time,
 * its length in seconds and an expired flag on the creature's ZDO. Once the component is loaded,
 * by Apply or by DelayedLoad after Awake, Update runs ApplyDecay once per tick interval. The
 * creature keeps full health for a configured share of its lifetime and then takes damage that
 * lowers its health linearly toward almost zero. When the elapsed time reaches the lifetime, the
 * ZDO is flagged expired and the object is handed to SummonerRemoval. EnsurePrefab and Apply
 * switch off CharacterTimedDestruction so that this component alone decides the lifetime, and
 * static helpers can check or remove an expired summon from its ZDO alone.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Vikings_Summoner
{
    public sealed class SummonerLifetime : MonoBehaviour
    {
        /// <summary>
        /// ZDO keys for the start time in SummonerTime ticks, the lifetime in seconds and the
        /// expired flag. Because they live on the ZDO, every peer that has the object reads the
        /// same lifetime.
        /// </summary>
        internal const string ZdoStartTicks = "vs_decayStartTicks";
        internal const string ZdoLifetimeSec = "vs_decayLifetimeSec";
        internal const string ZdoExpired = "vs_decayExpired";

        private Character _character;
        private ZNetView _nview;
        /// <summary>
        /// Set only after a Character has been found, so SummonerCllc.TryStrip runs at most once
        /// for each component instance.
        /// </summary>
        private bool _stripped;
        /// <summary>
        /// Update does nothing until this is set, which happens only after the Character and a
        /// valid ZNetView have been found.
        /// </summary>
        private bool _loaded;
        /// <summary>
        /// Set once SummonerRemoval has accepted the removal. It stops further decay and repeated
        /// removal attempts.
        /// </summary>
        private bool _removing;
        /// <summary>
        /// Seconds left until the next ApplyDecay, counting down in Update.
        /// </summary>
        private float _tick;

        /// <summary>
        /// The ZNetView may not be valid yet during Awake, so setup that needs the ZDO is left to
        /// the DelayedLoad coroutine.
        /// </summary>
        private void Awake()
        {
            _character = GetComponent<Character>();
            _nview = GetComponent<ZNetView>();
            StripAffixesOnce();
            StartCoroutine(DelayedLoad());
        }

        private void Update()
        {
            if (!_loaded) return;
            if (_removing) return;
            // A dead creature gets no more decay and is not removed by this component.
            if (_character == null || _character.IsDead()) return;
            if (_nview == null || !_nview.IsValid()) return;

            _tick -= Time.deltaTime;
            if (_tick > 0f) return;

            // The interval is read from config on every tick, so a changed setting takes effect
            // after the current countdown ends. It is clamped to between 0.1 and 10 seconds.
            _tick = GetTickInterval();
            ApplyDecay();
        }

        /// <summary>
        /// Changes the prefab itself, so every instance spawned from it starts with the vanilla
        /// timer switched off and carries this component, whose Awake begins DelayedLoad.
        /// </summary>
        internal static void EnsurePrefab(GameObject prefab)
        {
            if (!prefab) return;

            CharacterTimedDestruction oldTimer = prefab.GetComponent<CharacterTimedDestruction>();
            if (oldTimer != null)
            {
                oldTimer.m_triggerOnAwake = false;
                oldTimer.CancelInvoke();
            }

            if (!prefab.GetComponent<SummonerLifetime>())
                prefab.AddComponent<SummonerLifetime>();
        }

        /// <summary>
        /// Starts or restarts a lifetime. For example, 0 seconds becomes 0.01, the start time is
        /// set to now and the expired flag is cleared, so calling it again on a live summon gives
        /// it a fresh full lifetime. It then runs ApplyDecay at once.
        /// </summary>
        internal static void Apply(GameObject go, float seconds)
        {
            if (!go) return;

            seconds = Mathf.Max(seconds, 0.01f);

            CharacterTimedDestruction oldTimer = go.GetComponent<CharacterTimedDestruction>();
            if (oldTimer != null)
            {
                oldTimer.m_triggerOnAwake = false;
                oldTimer.CancelInvoke();
            }

            SummonerLifetime lifetime = go.GetComponent<SummonerLifetime>();
            if (lifetime == null)
                lifetime = go.AddComponent<SummonerLifetime>();

            lifetime._character = go.GetComponent<Character>();
            lifetime._nview = go.GetComponent<ZNetView>();
            // The caller already holds the spawned object, so loading is marked done here. A
            // DelayedLoad still running from Awake may later set _tick to 0 and run one more
            // ApplyDecay.
            lifetime._loaded = true;
            lifetime._removing = false;
            lifetime._tick = GetTickInterval();

            // The new state is written before ApplyDecay runs, so the first decay pass reads the
            // fresh start time and not values left on the ZDO from before.
            lifetime.WriteState(seconds);
            lifetime.StripAffixesOnce();
            lifetime.ApplyDecay();
        }

        /// <summary>
        /// Works from the ZDO alone, with no loaded instance needed. A ZDO with no start time or
        /// lifetime, read as 0, never expires by time and expires only through the flag.
        /// </summary>
        internal static bool IsExpiredOrMarked(ZDO zdo)
        {
            if (zdo.GetBool(ZdoExpired, false))
                return true;

            long startTicks = zdo.GetLong(ZdoStartTicks, 0L);
            float lifetimeSec = zdo.GetFloat(ZdoLifetimeSec, 0f);

            return startTicks > 0L && lifetimeSec > 0f && GetElapsedSeconds(startTicks) >= lifetimeSec;
        }

        /// <summary>
        /// Uses the component when one is present, so that its _removing guard stays in effect.
        /// Otherwise it sets the ZDO flag and removes the object directly.
        /// </summary>
        internal static bool TryRemoveExpired(GameObject go)
        {
            if (!go) return false;

            SummonerLifetime lifetime = go.GetComponent<SummonerLifetime>();
            if (lifetime != null) return lifetime.RemoveExpired();

            MarkExpired(go);
            return SummonerRemoval.TryRemove(go, SummonerRemovalReason.LifetimeExpired);
        }

        /// <summary>
        /// When the ZDO has a loaded instance, removal goes through that GameObject. Otherwise
        /// removal is done on the ZDO alone.
        /// </summary>
        internal static bool TryRemoveExpired(ZDO zdo)
        {
            if (zdo == null) return false;

            ZNetView view = ZNetScene.instance != null ? ZNetScene.instance.FindInstance(zdo) : null;
            if (view != null && view.IsValid())
                return TryRemoveExpired(view.gameObject);

            return SummonerRemoval.TryRemoveZdo(zdo, SummonerRemovalReason.LifetimeExpired);
        }

        /// <summary>
        /// Checks once per frame for up to about 2 seconds of frame time. If the Character or a
        /// valid ZNetView is still missing after that, the component stays unloaded and never
        /// decays unless Apply later loads it.
        /// </summary>
        private IEnumerator DelayedLoad()
        {
            float timeout = 2f;

            while (timeout > 0f)
            {
                if (_character == null)
                    _character = GetComponent<Character>();

                if (_nview == null)
                    _nview = GetComponent<ZNetView>();

                if (_character != null && _nview != null && _nview.IsValid())
                {
                    break;
                }

                timeout -= Time.deltaTime;
                yield return null;
            }

            if (_character == null) yield break;
            if (_nview == null || !_nview.IsValid()) yield break;

            _loaded = true;
            // ApplyDecay runs right away. A _tick of 0 also makes the next Update run it again and
            // then restart the regular interval.
            _tick = 0f;
            ApplyDecay();
        }

        /// <summary>
        /// Writes nothing when there is no valid ZDO. The expired flag is cleared so that a reused
        /// ZDO is not removed at once.
        /// </summary>
        private void WriteState(float seconds)
        {
            if (_nview == null || !_nview.IsValid()) return;
            ZDO zdo = _nview.GetZDO();
            if (zdo == null) return;

            zdo.Set(ZdoStartTicks, SummonerTime.NowTicks());
            zdo.Set(ZdoLifetimeSec, Mathf.Max(seconds, 0.01f));
            zdo.Set(ZdoExpired, false);
        }

        /// <summary>
        /// Worked example: with a lifetime of 100 s and a full-health share of 80%, fullHealthSec
        /// is 80 and decaySec is 20. At 90 s elapsed, decayElapsed is 10, ratio is 0.5 and the
        /// target is half of max health. A creature at 80% health then takes 30% of max health as
        /// damage. Health is only ever lowered, never raised.
        /// </summary>
        private void ApplyDecay()
        {
            if (_removing) return;
            if (_character == null || _nview == null || !_nview.IsValid()) return;
            ZDO zdo = _nview.GetZDO();
            if (zdo == null) return;

            // The flag is checked before the timer, so a summon that another peer marked expired
            // is removed even if its own clock has not run out.
            if (zdo.GetBool(ZdoExpired, false))
            {
                RemoveExpired();
                return;
            }

            long startTicks = zdo.GetLong(ZdoStartTicks, 0L);
            float lifetimeSec = zdo.GetFloat(ZdoLifetimeSec, 0f);
            // A ZDO with no lifetime state gets neither decay nor expiry.
            if (startTicks <= 0L || lifetimeSec <= 0f) return;

            float elapsed = GetElapsedSeconds(startTicks);
            if (elapsed < 0f) elapsed = 0f;

            if (elapsed >= lifetimeSec)
            {
                RemoveExpired();
                return;
            }

            // Removal on expiry above does not need ownership, but damage is applied only by the
            // owner, which keeps several peers from damaging the same creature.
            if (!EnsureOwner()) return;

            float fullHealthPercent = GetFullHealthTimePercent();
            float fullHealthSec = lifetimeSec * Mathf.Clamp(fullHealthPercent, 0f, 100f) / 100f;

            if (elapsed <= fullHealthSec)
                return;

            // The 0.01 floor guards the division below when fullHealthSec equals the lifetime.
            float decaySec = Mathf.Max(lifetimeSec - fullHealthSec, 0.01f);
            float decayElapsed = elapsed - fullHealthSec;

            float ratio = Mathf.Clamp01(1f - (decayElapsed / decaySec));
            float maxHealth = _character.GetMaxHealth();
            float currentHealth = _character.GetHealth();
            float targetHealth = Mathf.Max(maxHealth * ratio, 0.01f);

            // The 0.1 margin skips tiny damage hits on ticks where health is already at or near
            // the target.
            if (currentHealth <= targetHealth + 0.1f)
                return;

            Damage(currentHealth - targetHealth);
        }

        /// <summary>
        /// A server claims ownership when it does not have it. A client goes on only if it already
        /// owns the object.
        /// </summary>
        private bool EnsureOwner()
        {
            if (_nview == null || !_nview.IsValid()) return false;
            if (_nview.IsOwner()) return true;

            if (ZNet.instance != null && ZNet.instance.IsServer())
                _nview.ClaimOwnership();

            return _nview.IsOwner();
        }

        /// <summary>
        /// Builds a hit at the creature's position that carries only the plain damage amount.
        /// </summary>
        private void Damage(float damage)
        {
            if (_character == null) return;
            if (damage <= 0f) return;

            HitData hit = new HitData();
            hit.m_damage.m_damage = damage;
            hit.m_point = transform.position;

            _character.ApplyDamage(hit, false, true, HitData.DamageModifier.Normal);
        }

        /// <summary>
        /// The flag is set before removal is tried, so other peers see the summon as expired even
        /// if removal fails here. _removing is set only on success, so a failed attempt is tried
        /// again on the next tick.
        /// </summary>
        private bool RemoveExpired()
        {
            if (_removing) return true;

            MarkExpired();

            if (!SummonerRemoval.TryRemove(gameObject, SummonerRemovalReason.LifetimeExpired))
                return false;

            _removing = true;
            enabled = false;
            return true;
        }

        private void MarkExpired()
        {
            MarkExpired(gameObject);
        }

        /// <summary>
        /// Only the owner writes the flag, and a server claims ownership first. A client that is
        /// not the owner returns without writing.
        /// </summary>
        private static void MarkExpired(GameObject go)
        {
            ZNetView view;
            ZDO zdo;
            if (!SummonerLookup.TryGetZdo(go, out view, out zdo) || view == null || zdo == null)
                return;

            if (!view.IsOwner() && ZNet.instance != null && ZNet.instance.IsServer())
                view.ClaimOwnership();

            if (!view.IsOwner()) return;
            zdo.Set(ZdoExpired, true);
        }

        /// <summary>
        /// Treats the tick difference as TimeSpan ticks of 100 ns each, so 50,000,000 ticks is 5
        /// seconds. If the clock is at or before the start time, the result is 0.
        /// </summary>
        private static float GetElapsedSeconds(long startTicks)
        {
            long deltaTicks = SummonerTime.NowTicks() - startTicks;
            if (deltaTicks <= 0L) return 0f;

            TimeSpan elapsed = new TimeSpan(deltaTicks);
            double seconds = elapsed.TotalSeconds;

            return seconds > 0.0 ? (float)seconds : 0f;
        }

        /// <summary>
        /// Without the config entry, the creature keeps full health for 80% of its lifetime.
        /// </summary>
        private static float GetFullHealthTimePercent()
        {
            if (Vikings_SummonerPlugin.CE_SummonDecayFullHealthTimePercent == null)
                return 80f;

            return Mathf.Clamp(Vikings_SummonerPlugin.CE_SummonDecayFullHealthTimePercent.Value, 0f, 100f);
        }

        /// <summary>
        /// Without the config entry, decay is checked once per second.
        /// </summary>
        private static float GetTickInterval()
        {
            if (Vikings_SummonerPlugin.CE_SummonDecayTickInterval == null)
                return 1f;

            return Mathf.Clamp(Vikings_SummonerPlugin.CE_SummonDecayTickInterval.Value, 0.1f, 10f);
        }

        /// <summary>
        /// The flag is set only when a Character exists, so a call made before the Character is
        /// available can be repeated later, for example by Apply.
        /// </summary>
        private void StripAffixesOnce()
        {
            if (_stripped) return;

            if (_character == null)
                _character = GetComponent<Character>();

            if (_character == null) return;

            _stripped = true;
            SummonerCllc.TryStrip(_character);
        }
    }
}
