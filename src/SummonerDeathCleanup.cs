/*
 * Handles the end of a summon's life. A dead summon is destroyed by whichever peer owns it after a
 * short delay. A player who owns the summon can unsummon it by interacting; a peer that does not
 * own it forwards the request by RPC to the ZDO owner, which checks the sender again before
 * removing it. On startup, each registered summon prefab gets lifetime wiring. Only the server
 * attaches a sweeper, which every ten seconds collects summon ZDOs and removes expired ones that
 * are not already being removed.
 */
using UnityEngine;
using BepInEx.Bootstrap;
using BepInEx.Logging;
using HarmonyLib;

namespace Vikings_Summoner
{
    /// <summary>
    /// Only the ZDO owner counts down and destroys the body, so a single peer issues the destroy.
    /// </summary>
    public sealed class SummonerDeathCleanup : MonoBehaviour
    {
        private ZNetView _nview;
        private Character _character;
        private bool _destroyQueued;

        // Short grace period after death before the owner destroys the summon.
        private float _deadDelay = 0.2f;

        private void Awake()
        {
            _nview = GetComponent<ZNetView>();
            _character = GetComponent<Character>();
        }

        private void Update()
        {
            if (_destroyQueued) return;
            if (_character == null || !_character.IsDead()) return;
            if (_nview == null || !_nview.IsValid() || !_nview.IsOwner()) return;

            // The delay only shrinks on frames where the summon is dead and locally owned. At 60
            // fps, each frame takes about 0.0167 s off the 0.2 s, so the destroy happens after
            // roughly 12 frames.
            _deadDelay -= Time.deltaTime;
            if (_deadDelay > 0f) return;

            _destroyQueued = true;

            // ZNetScene.Destroy is used while the scene exists. Without a scene, the network view
            // destroys the object directly.
            if (ZNetScene.instance != null)
                ZNetScene.instance.Destroy(gameObject);
            else
                _nview.Destroy();

            enabled = false;
        }
    }

    /// <summary>
    /// Offers an unsummon action to the summon's owner, or to any player in debug fly mode.
    /// </summary>
    public sealed class SummonerInteract : MonoBehaviour, Interactable
    {
        private const string RpcUnsummon = "VS_RPC_Unsummon";

        private ZNetView _nview;
        private SummonerMarker _marker;

        private float _unsummonCd;

        // Hover throttling
        private string _lastHover;
        private float _hoverTTL;

        private void Awake()
        {
            _nview = GetComponent<ZNetView>();
            _marker = GetComponent<SummonerMarker>();
            if (_nview != null)
                _nview.Register(RpcUnsummon, RPC_Unsummon);
        }

        public bool Interact(Humanoid user, bool hold, bool alt)
        {
            if (hold) return false;
            // An accepted press sets a half-second cooldown, so repeated presses are ignored
            // before the removal lands.
            if (Time.time < _unsummonCd) return false;

            var p = user as Player;
            if (p == null) return false;

            // Debug-flying players pass here without ownership. The RPC handler applies the same
            // owner-or-debug-flying test to the sender.
            if (!CanUnsummon(p) && !p.IsDebugFlying())
                return false;

            if (_nview == null || !_nview.IsValid()) return false;

            _unsummonCd = Time.time + 0.5f;

            if (_nview.IsOwner())
                Unsummon();
            else
                _nview.InvokeRPC(RpcUnsummon);

            return true;
        }

        public bool UseItem(Humanoid user, ItemDrop.ItemData item) => false;

        public string GetHoverText()
        {
            // Reduce per-frame overhead when called repeatedly.
            _hoverTTL -= Time.deltaTime;
            // Hover text is cached for 0.2 s when no action is offered and for 0.35 s when it is.
            // This keeps the ownership lookup and localization from running on every call.
            if (_hoverTTL > 0f && !string.IsNullOrEmpty(_lastHover))
                return _lastHover;

            string name = GetHoverName();

            var p = Player.m_localPlayer;
            // With no local player, the plain name is returned and nothing is cached.
            if (p == null)
                return name;

            if (!CanUnsummon(p) && !p.IsDebugFlying())
            {
                _lastHover = name;
                _hoverTTL = 0.20f;
                return name;
            }

            string useKey = Localization.instance.Localize("$KEY_Use");
            string action = Localization.instance.Localize("$vs_summon_unsummon");
            string text = name + "\n" + "[<color=yellow><b>" + useKey + "</b></color>] " + action;
            _lastHover = text;
            _hoverTTL = 0.35f;
            return text;
        }

        public string GetHoverName()
        {
            if (_marker == null) _marker = GetComponent<SummonerMarker>();
            // The marker is looked up again on each call until one exists. Until then, the
            // localized GameObject name is shown.
            return _marker != null ? _marker.GetHoverName() : Localization.instance.Localize(name);
        }

        private void RPC_Unsummon(long sender)
        {
            if (_nview == null || !_nview.IsValid()) return;

            var zdo = _nview.GetZDO();
            if (zdo == null) return;

            // Any peer can send this RPC, so the sender is checked against the owner stored on the
            // ZDO before removal.
            if (!SummonerOwnerIdentity.IsSenderOwnerOrDebugFlying(sender, zdo))
                return;

            Unsummon();
        }

        private void Unsummon()
        {
            SummonerRemoval.TryRemove(gameObject, SummonerRemovalReason.Manual);
        }

        private bool CanUnsummon(Player p)
        {
            if (p == null) return false;
            if (_nview == null || !_nview.IsValid()) return false;

            var zdo = _nview.GetZDO();
            if (zdo == null) return false;

            // A player whose owner identity cannot be resolved is never allowed to unsummon.
            if (!SummonerOwnerIdentity.TryGetOwnerIdentity(p, out string playerUid, out long playerId))
                return false;

            return SummonerOwnerIdentity.IsSameOwner(zdo, playerUid, playerId);
        }
    }

    [HarmonyPatch(typeof(ZNet), "Awake")]
    internal static class ZNet_Awake_LifetimeServerCleanup_Patch
    {
        // Server starts one periodic sweep. Clients never run lifetime cleanup decisions.
        private static void Postfix(ZNet __instance)
        {
            if (__instance == null)
                return;

            // This tests the static ZNet.instance rather than the patched object. Clients get no
            // sweeper, and a second Awake does not add a second sweeper.
            if (ZNet.instance == null || !ZNet.instance.IsServer())
                return;

            if (!__instance.GetComponent<SummonerExpiredCleanup>())
                __instance.gameObject.AddComponent<SummonerExpiredCleanup>();
        }
    }

    [HarmonyPatch(typeof(ZNetScene), "Awake")]
    internal static class ZNetScene_Awake_LifetimePrefabSetup_Patch
    {
        // Apply Lifetime runtime wiring to each registered summon prefab.
        private static void Postfix(ZNetScene __instance)
        {
            if (__instance == null)
                return;

            // Definitions with a blank prefab name, or with a prefab the scene does not know, are
            // skipped.
            foreach (var def in SummonerRegistry.All.Values)
            {
                if (def == null || string.IsNullOrWhiteSpace(def.Prefab))
                    continue;

                var prefab = __instance.GetPrefab(def.Prefab);
                if (!prefab)
                    continue;

                SummonerLifetime.EnsurePrefab(prefab);
            }
        }
    }

    public sealed class SummonerExpiredCleanup : MonoBehaviour
    {
        private const float ScanInterval = 10f;
        private readonly System.Collections.Generic.List<ZDO> _summons = new System.Collections.Generic.List<ZDO>();
        private float _tick;

        private void Update()
        {
            // Once this peer is not a server, the component disables itself instead of sweeping.
            if (ZNet.instance == null || !ZNet.instance.IsServer())
            {
                enabled = false;
                return;
            }

            // _tick starts at zero, so the first sweep runs on the first Update and then every
            // ScanInterval seconds.
            _tick -= Time.deltaTime;
            if (_tick > 0f)
                return;

            _tick = ScanInterval;
            CleanupExpiredSummons();
        }

        private void CleanupExpiredSummons()
        {
            // The same list is refilled on each sweep and cleared at the end, so ZDO references
            // are not kept between scans.
            SummonerZdoScan.Collect(_summons);

            for (int i = 0; i < _summons.Count; i++)
            {
                ZDO zdo = _summons[i];
                if (zdo.GetBool("vs_summon_removing", false))
                {
                    // Summons already being removed are left alone.
                    continue;
                }

                // Only summons that are expired or already marked are handed to TryRemoveExpired.
                if (!SummonerLifetime.IsExpiredOrMarked(zdo))
                {
                    continue;
                }

                SummonerLifetime.TryRemoveExpired(zdo);
            }

            _summons.Clear();
        }
    }
}
