/*
 * Attaches summon behaviour to the creature prefabs listed in Mob_Registry when ZNetScene wakes,
 * and patches vanilla Tameable and Character methods so marked summons use this code instead. The
 * postfix adds marker, state, interaction, death-cleanup and effect-profile components to each
 * qualifying prefab, so every instance spawned later carries them. The Harmony prefixes test for
 * VS_SummonMarker to decide whether to take over. VS_SummonInteract lets the summon's owner, or a
 * debug-flying player, dismiss it through an RPC run by the object's owner. VS_SummonDeathCleanup
 * destroys a dead summon on its owner after a short delay.
 */
using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;

namespace Vikings_Summoner
{
    /// <summary>
    /// Carries no data. Its presence on a prefab is the flag the patches check.
    /// </summary>
    public sealed class VS_SummonMarker : MonoBehaviour
    {
    }

    /// <summary>
    /// Holds the unsummon effects built for this prefab by the ZNetScene postfix.
    /// </summary>
    public sealed class VS_SummonVfxProfile : MonoBehaviour
    {
        public EffectList UnSummonEffect = new EffectList();
    }

    [HarmonyPatch(typeof(ZNetScene), "Awake")]
    internal static class Registrations_Mob_Summon
    {
        /// <summary>
        /// Each component is added only when absent. If Awake runs again, the prefabs therefore
        /// keep one copy of each rather than stacking duplicates. Prefabs that are missing from the
        /// scene, or that lack Character, ZNetView or MonsterAI, are left untouched.
        /// </summary>
        private static void Postfix(ZNetScene __instance)
        {
            // Init is fill-once, so calling it here only fills the registry if no lookup has done
            // so already.
            Mob_Registry.Init(Vikings_SummonerPlugin.Instance);

            foreach (var def in Mob_Registry.All.Values)
            {
                var prefabGO = __instance.GetPrefab(def.Prefab);
                if (!prefabGO)
                    continue;

                if (prefabGO.GetComponent<Character>() == null ||
                    prefabGO.GetComponent<ZNetView>() == null ||
                    prefabGO.GetComponent<MonsterAI>() == null)
                    continue;

                if (!prefabGO.GetComponent<VS_SummonMarker>())
                    prefabGO.AddComponent<VS_SummonMarker>();

                if (!prefabGO.GetComponent<VS_SummonState>())
                    prefabGO.AddComponent<VS_SummonState>();

                if (!prefabGO.GetComponent<VS_SummonInteract>())
                    prefabGO.AddComponent<VS_SummonInteract>();

                if (!prefabGO.GetComponent<VS_SummonDeathCleanup>())
                    prefabGO.AddComponent<VS_SummonDeathCleanup>();

                var vfxProfile = prefabGO.GetComponent<VS_SummonVfxProfile>();
                if (!vfxProfile)
                    vfxProfile = prefabGO.AddComponent<VS_SummonVfxProfile>();

                // Rebuilt and replaced on every pass, so the list reflects whichever effect
                // prefabs the current scene contains.
                vfxProfile.UnSummonEffect = BuildUnSummonEffect(__instance, def);
            }
        }

        /// <summary>
        /// Produces up to two entries, the visual effect first and then the sound. When neither
        /// prefab is found, the list holds an empty array rather than null.
        /// </summary>
        private static EffectList BuildUnSummonEffect(ZNetScene scene, Mob_Registry.SummonDef def)
        {
            var list = new EffectList();
            var data = new List<EffectList.EffectData>();

            TryAddEffect(scene, data, def.UnspawnVfxPrefab);
            TryAddEffect(scene, data, def.UnspawnSfxPrefab);

            list.m_effectPrefabs = data.ToArray();
            return list;
        }

        private static void TryAddEffect(
            ZNetScene scene,
            List<EffectList.EffectData> data,
            string? prefabName)
        {
            // Skips blank names and names the scene cannot resolve, so a missing effect asset is
            // dropped instead of adding an entry with a null prefab.
            if (string.IsNullOrWhiteSpace(prefabName))
                return;

            var go = scene.GetPrefab(prefabName);
            if (!go)
                return;

            data.Add(new EffectList.EffectData
            {
                m_prefab = go,
                m_enabled = true
            });
        }
    }

    [HarmonyPatch(typeof(Tameable), "UpdateSummon")]
    static class Patch_Tameable_UpdateSummon_BlockVanillaUnsummon_ForVsSummons
    {
        /// <summary>
        /// Returning false makes Harmony skip vanilla UpdateSummon for marked creatures, so the
        /// game's own summon expiry never removes them. Unmarked creatures and a null instance run
        /// the original.
        /// </summary>
        static bool Prefix(Tameable __instance)
        {
            if (__instance == null)
                return true;

            if (__instance.TryGetComponent<VS_SummonMarker>(out var marker))
                return false;

            return true;
        }
    }

    [HarmonyPatch(typeof(Character), nameof(Character.GetHoverName))]
    static class Patch_Character_GetHoverName_Summon
    {
        /// <summary>
        /// Mirrors VS_SummonInteract.GetHoverName. It tries the "$enemy_" key built from the prefab
        /// name first, then m_name, then the object name. Each path returns false, so the vanilla
        /// name is never used for summons.
        /// </summary>
        static bool Prefix(Character __instance, ref string __result)
        {
            if (!__instance)
                return true;

            if (!__instance.GetComponent<VS_SummonMarker>())
                return true;

            var pn = Utils.GetPrefabName(__instance.gameObject);
            if (!string.IsNullOrEmpty(pn))
            {
                __result = Localization.instance.Localize("$enemy_" + pn);
                return false;
            }

            if (!string.IsNullOrEmpty(__instance.m_name))
            {
                __result = Localization.instance.Localize(__instance.m_name);
                return false;
            }

            __result = Localization.instance.Localize(__instance.gameObject.name);
            return false;
        }
    }

    [HarmonyPatch(typeof(Character), nameof(Character.GetHoverText))]
    static class Patch_Character_GetHoverText_Summon
    {
        /// <summary>
        /// For summons, the hover text comes entirely from VS_SummonInteract, or is empty if that
        /// component is missing.
        /// </summary>
        static bool Prefix(Character __instance, ref string __result)
        {
            if (!__instance)
                return true;

            if (!__instance.TryGetComponent<VS_SummonMarker>(out var marker))
                return true;

            var interact = __instance.GetComponent<VS_SummonInteract>();
            __result = interact ? interact.GetHoverText() : string.Empty;
            return false;
        }
    }
    /// <summary>
    /// Handles the use key on a summon. Permission is checked locally before sending and again on
    /// the receiving owner, so a request that passes on one client is still refused if the owner's
    /// check fails.
    /// </summary>
    public sealed class VS_SummonInteract : MonoBehaviour, Interactable
    {
        private ZNetView? _nview;
        private Character? _character;

        /// <summary>
        /// Registered by name in Awake on every peer. Any change must keep this string identical
        /// everywhere.
        /// </summary>
        private const string RpcUnsummon = "VS_RPC_Unsummon";
        /// <summary>
        /// Absolute Time.time before which further use presses are ignored.
        /// </summary>
        private float _unsummonCd;

        private string? _lastHover;
        /// <summary>
        /// Hover text is cached, and the cache time counts down only when GetHoverText is called. A
        /// change in ownership may therefore show up to 0.35 seconds late.
        /// </summary>
        private float _hoverTTL;

        void Awake()
        {
            _nview = GetComponent<ZNetView>();
            _character = GetComponent<Character>();

            if (_nview != null)
                _nview.Register(RpcUnsummon, RPC_Unsummon);
        }

        public bool Interact(Humanoid user, bool hold, bool alt)
        {
            if (hold)
                return false;

            if (Time.time < _unsummonCd)
                return false;

            if (user is not Player p)
                return false;

            if (!CanUnsummon(p) && !p.IsDebugFlying())
                return false;

            if (_nview == null || !_nview.IsValid())
                return false;

            // Set before sending, so presses within half a second are ignored even while the RPC
            // is in flight.
            _unsummonCd = Time.time + 0.5f;

            // The owner runs the handler directly with sender 0, which FindSenderPlayer maps to
            // the local player.
            if (_nview.IsOwner())
                RPC_Unsummon(0);
            else
                _nview.InvokeRPC(RpcUnsummon);

            return true;
        }

        public bool UseItem(Humanoid user, ItemDrop.ItemData item) => false;

        public string GetHoverText()
        {
            // For example, after the full prompt is built, calls during the next 0.35 seconds
            // return the cached string. Plain names are cached for only 0.2 seconds.
            _hoverTTL -= Time.deltaTime;
            if (_hoverTTL > 0f && !string.IsNullOrEmpty(_lastHover))
                return _lastHover;

            var baseText = GetHoverName();

            var localPlayer = Player.m_localPlayer;
            // Returns without caching when no local player exists, so the next call computes the
            // text again.
            if (!localPlayer)
                return baseText;

            if (!CanUnsummon(localPlayer) && !localPlayer.IsDebugFlying())
            {
                _lastHover = baseText;
                _hoverTTL = 0.2f;
                return baseText;
            }

            var use = Localization.instance.Localize("$KEY_Use");
            var action = Localization.instance.Localize("$vs_summon_unsummon");

            var text = $"{baseText}\n[<color=yellow><b>{use}</b></color>] {action}";

            _lastHover = text;
            _hoverTTL = 0.35f;
            return text;
        }

        public string GetHoverName()
        {
            var pn = Utils.GetPrefabName(gameObject);
            if (!string.IsNullOrEmpty(pn))
                return Localization.instance.Localize("$enemy_" + pn);

            if (_character != null && !string.IsNullOrEmpty(_character.m_name))
                return Localization.instance.Localize(_character.m_name);

            return Localization.instance.Localize(gameObject.name);
        }

        /// <summary>
        /// Runs on the peer that owns the summon. It rechecks permission against the sending player
        /// before removing the summon with the Manual reason.
        /// </summary>
        private void RPC_Unsummon(long sender)
        {
            var p = FindSenderPlayer(sender);
            if (!p)
                return;

            if (!CanUnsummon(p!) && !p!.IsDebugFlying())
                return;

            VS_SummonRemoval.TryRemove(gameObject, VS_SummonRemovalReason.Manual);
        }

        /// <summary>
        /// Sender 0 or this session's own ID means the local player. Otherwise it returns the
        /// player whose ZDO owner equals the sender, or null when no player matches.
        /// </summary>
        private static Player? FindSenderPlayer(long sender)
        {
            if (sender == 0 || sender == ZDOMan.GetSessionID())
                return Player.m_localPlayer;

            foreach (var pl in Player.GetAllPlayers())
            {
                if (!pl)
                    continue;

                var nv = pl.GetComponent<ZNetView>();
                if (nv == null || !nv.IsValid())
                    continue;

                var pzdo = nv.GetZDO();
                if (pzdo != null && pzdo.GetOwner() == sender)
                    return pl;
            }

            return null;
        }

        /// <summary>
        /// Each missing piece (player, valid view, ZDO or Steam identity) yields false. The final
        /// comparison between the player's Steam ID and the summon's ZDO is delegated to
        /// VS_SteamOwnerIdentity.
        /// </summary>
        private bool CanUnsummon(Player p)
        {
            if (!p)
                return false;

            if (_nview == null || !_nview.IsValid())
                return false;

            var zdo = _nview.GetZDO();
            if (zdo == null)
                return false;

            if (!VS_SteamOwnerIdentity.TryGetSteamIdentity(p, out var steamId, out _))
                return false;

            return VS_SteamOwnerIdentity.IsSameOwner(zdo, steamId);
        }
    }


    /// <summary>
    /// Removes a dead summon once 0.2 seconds have passed since death was first seen. Only the
    /// owning peer does this, so a single peer issues the destroy.
    /// </summary>
    public sealed class VS_SummonDeathCleanup : MonoBehaviour
    {
        private ZNetView? _nview;
        private Character? _character;
        private bool _destroyQueued;
        /// <summary>
        /// Counts down only while the character is dead and this peer owns it. It is not reset if
        /// either condition stops holding.
        /// </summary>
        private float _deadDelay = 0.2f;
        
        private void Awake()
        {
            _nview = GetComponent<ZNetView>();
            _character = GetComponent<Character>();
        }

        private void Update()
        {
            if (_destroyQueued)
                return;

            if (_character == null)
                return;

            if (!_character.IsDead())
                return;

            if (_nview == null || !_nview.IsValid())
                return;

            if (!_nview.IsOwner())
                return;

            _deadDelay -= Time.deltaTime;
            if (_deadDelay > 0f)
                return;

            // Checks death again after the delay. Only a character still dead once the wait ends
            // is destroyed.
            if (!_character.IsDead())
                return;

            // Set before destroying, so a further Update on this component cannot queue a second
            // destroy.
            _destroyQueued = true;

            // Prefers ZNetScene.Destroy when the scene exists, and falls back to destroying
            // through the ZNetView otherwise.
            if (ZNetScene.instance != null)
                ZNetScene.instance.Destroy(gameObject);
            else
                _nview.Destroy();

            enabled = false;
        }
    }
}
