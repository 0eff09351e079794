/*
 * Defines the summon catalogue and a per-summon state component. The component records the
 * summoner's identity in the ZDO and keeps the creature following its owner. A scene patch
 * attaches the runtime components to registered prefabs. SummonerState.Begin stores owner data in
 * pending fields and tries to commit them at once; Update retries the commit until it succeeds or
 * ten seconds pass, then removes the summon. After the commit, only the ZDO owner re-resolves the
 * owner player every quarter second, repairs the owner ZDO once per newly resolved player and
 * points MonsterAI at that player.
 */
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using System.Collections.Generic;
using UnityEngine;

namespace Vikings_Summoner;

/// <summary>
/// Summon spec: summon prefab, totem prefab, config defaults and unspawn/idle effects.
/// </summary>
internal sealed class SummonSpec
{
    /// <summary>
    /// Effect prefab names shared by the table below; the RD_inv_valkyrie_mountain and
    /// RD_inv_unbjorn_plains entries use the big unspawn variant, all others the normal one.
    /// </summary>
    private const string UnspawnVfx = "vfx_unspawn_rd_armor";
    private const string UnspawnBigVfx = "vfx_unspawn_big_rd_armor";
    private const string UnspawnSfx = "sfx_unspawn_rd_armor";
    internal readonly string Prefab;        // summon prefab (no _menu)
    internal readonly string TotemPrefab;   // totem prefab (separate from summon prefab)
    internal readonly string Section;       // Config section name
    internal readonly float Lifetime;
    internal readonly float ExtraLifetime;
    internal readonly float BaseHp;
    internal readonly float HpPercentPerStar;
    /// <summary>
    /// Semicolon-separated entries of the form low-high:a:b, as in the table below.
    /// </summary>
    internal readonly string Progression;
    internal readonly float HealthCost;     // %
    internal readonly float EitrCost;
    internal readonly string UnspawnVfxPrefab;
    internal readonly string UnspawnSfxPrefab;
    /// <summary>
    /// Optional idle voice prefabs per language; entries that pass none, such as
    /// RD_inv_skeleton_meadows and RD_inv_unbjorn_plains, keep null.
    /// </summary>
    internal readonly string IdleVoiceOriginal;
    internal readonly string IdleVoiceEnglish;
    internal readonly string IdleVoicePortugueseBrazilian;

    /// <summary>
    /// Private, so the only instances are the ones built in All.
    /// </summary>
    private SummonSpec(string prefab, string totemPrefab, string section, float lifetime, float extraLifetime,
        float baseHp, float hpPercentPerStar, string progression, float healthCost, float eitrCost,
        string unspawnVfxPrefab, string unspawnSfxPrefab,
        string idleVoiceOriginal = null, string idleVoiceEnglish = null, string idleVoicePortugueseBrazilian = null)
    {
        Prefab = prefab;
        TotemPrefab = totemPrefab;
        Section = section;
        Lifetime = lifetime;
        ExtraLifetime = extraLifetime;
        BaseHp = baseHp;
        HpPercentPerStar = hpPercentPerStar;
        Progression = progression;
        HealthCost = healthCost;
        EitrCost = eitrCost;
        UnspawnVfxPrefab = unspawnVfxPrefab;
        UnspawnSfxPrefab = unspawnSfxPrefab;
        IdleVoiceOriginal = idleVoiceOriginal;
        IdleVoiceEnglish = idleVoiceEnglish;
        IdleVoicePortugueseBrazilian = idleVoicePortugueseBrazilian;
    }

    /// <summary>
    /// For example RD_inv_skeleton_meadows gives RD_inv_skeleton_meadows_menu.
    /// </summary>
    internal string MenuPrefab => Prefab + "_menu";
    /// <summary>
    /// For example RD_totem_inv_meadows gives item_RD_totem_inv_meadows_description.
    /// </summary>
    internal string TotemDescriptionToken => "item_" + TotemPrefab + "_description";

    /// <summary>
    /// Fixed table of summons. Argument order follows the constructor: prefab, totem, section,
    /// lifetime, extra lifetime, base HP, HP percent per star, progression, health cost, eitr cost,
    /// unspawn VFX and SFX, then the optional idle voices.
    /// </summary>
    internal static readonly SummonSpec[] All = new[]
    {
        new SummonSpec("RD_inv_skeleton_meadows",     "RD_totem_inv_meadows",            "Summon Meadows Skeleton",                50f,  10f,  50f,  25f,
            "10-19:1:2;20-29:2:2;30-39:3:2;40-100:3:3",  5f,  5f, UnspawnVfx,    UnspawnSfx),
        new SummonSpec("RD_inv_skeleton_bforest",     "RD_totem_inv_bforest",           "Summon Black Forest Spiteful Carcass",      60f,  10f,  100f,  25f,
            "20-29:1:2;30-39:2:2;40-49:3:2;50-100:3:3",      7f,  7f, UnspawnVfx, UnspawnSfx,
            "sfx_skeleton_bforest_idle_rd_armor", "sfx_skeleton_bforest_idle_rd_armor_en", "sfx_skeleton_bforest_idle_rd_armor_ptbr"),
        new SummonSpec("RD_inv_ghost_bforest",        "RD_totem_inv_bforest_ghost",     "Summon Black Forest Specter",      50f,  10f,  80f,  25f,
            "30-59:1:1;60-89:1:2;90-100:2:2",                7f,  7f, UnspawnVfx, UnspawnSfx,
            "sfx_ghosts_idle_rd_armor", "sfx_ghosts_idle_rd_armor_male_en", "sfx_ghosts_idle_rd_armor_male_ptbr"),
        new SummonSpec("RD_inv_draugr_swamp",         "RD_totem_inv_swamp",             "Summon Swamp Bloody Archer",             80f,  10f,  200f, 25f,
            "30-39:1:2;40-49:2:2;50-59:3:2;60-100:3:3",     10f,  10f, UnspawnVfx, UnspawnSfx,
            "sfx_draugr_archer_idle_rd_armor", "sfx_draugr_archer_idle_rd_armor_en", "sfx_draugr_archer_idle_rd_armor_ptbr"),
        new SummonSpec("RD_inv_draugr_mountain",      "RD_totem_inv_mountain",          "Summon Mountain Frozen Corpse",          100f, 10f, 300f, 25f,
            "40-49:1:2;50-59:2:2;60-100:3:2",               12f, 12f, UnspawnVfx, UnspawnSfx,
            "sfx_draugr_idle_rd_armor", "sfx_draugr_idle_rd_armor_en", "sfx_draugr_idle_rd_armor_ptbr"),
        new SummonSpec("RD_inv_valkyrie_mountain",    "RD_totem_inv_mountain_valkyrie", "Summon Mountain Corrupted Valkyrie",       120f, 10f, 350f, 25f,
            "40-49:1:1;50-59:2:1;60-100:3:1",               12f, 12f, UnspawnBigVfx, UnspawnSfx,
            "sfx_fallenvalkyrie_idle_rd_armor", "sfx_fallenvalkyrie_idle_rd_armor_en", "sfx_fallenvalkyrie_idle_rd_armor_ptbr"),
        new SummonSpec("RD_inv_skeleton_plains",      "RD_totem_inv_plains",            "Summon Plains Ancestral Skeleton",         140f, 10f, 400f, 25f,
            "50-59:1:2;60-69:2:2;70-79:3:2;80-100:3:3",     15f, 15f, UnspawnVfx, UnspawnSfx,
            "sfx_skeleton_ildir_idle_rd_armor", "sfx_skeleton_ildir_idle_rd_armor_en", "sfx_skeleton_ildir_idle_rd_armor_ptbr"),
        new SummonSpec("RD_inv_unbjorn_plains",       "RD_totem_inv_plains_bear",       "Summon Plains Vile",                160f, 10f, 450f, 25f,
            "50-69:1:1;70-89:2:1;90-100:2:2",               15f, 15f, UnspawnBigVfx, UnspawnSfx),
        new SummonSpec("RD_inv_skeleton_mistlands",   "RD_totem_inv_mistlands",         "Summon Mistlands Memorial Archer",         180f, 15f, 600f, 25f,
            "60-79:2:1;80-100:2:2",                         18f, 18f, UnspawnVfx, UnspawnSfx,
            "sfx_charred_archer_idle_rd_armor", "sfx_charred_archer_idle_rd_armor_female_en", "sfx_charred_archer_idle_rd_armor_female_ptbr"),
        new SummonSpec("RD_inv_skeleton_ashlands",    "RD_totem_inv_ashlands",          "Summon Ashlands Memorial Warrior",        200f, 15f, 800f, 25f,
            "70-89:2:1;90-100:2:2",                         20f, 20f, UnspawnVfx, UnspawnSfx,
            "sfx_charred_idle_rd_armor", "sfx_charred_idle_rd_armor_male_en", "sfx_charred_idle_rd_armor_male_ptbr"),
        new SummonSpec("RD_inv_skeleton_mage_ashlands","RD_totem_inv_ashlands_mage",    "Summon Ashlands Memorial Mage",           200f, 15f, 500f, 25f,
            "70-89:2:1;90-100:2:2",                         20f, 20f, UnspawnVfx, UnspawnSfx,
            "sfx_charred_mage_idle_rd_armor", "sfx_charred_mage_idle_rd_armor_en", "sfx_charred_mage_idle_rd_armor_ptbr"),
    };
}

/// <summary>
/// Persistent summon state: owner and follow.
/// Owner ids, owner name, prefab name and max instances go to ZDO.
/// </summary>
public sealed class SummonerState : MonoBehaviour
{
    /// <summary>
    /// Keys written once at commit; KeyOwnerSteamId holds the normalized identity the commit
    /// requires, and KeyOwner holds the numeric player id.
    /// </summary>
    internal const string KeyOwnerSteamId = "VS_OwnerSteamID";
    internal const string KeyOwner = "VS_OwnerID";
    internal const string KeyOwnerName = "VS_OwnerName";
    internal const string KeyPrefab = "VS_SummonPrefab";

    /// <summary>Follow owner refresh interval — 0.25s.</summary>
    private const float OwnerTickSeconds = 0.25f;
    /// <summary>
    /// How long Update keeps retrying the initial commit before the summon is removed.
    /// </summary>
    private const float InitTimeoutSeconds = 10f;

    /// <summary>
    /// Cached in Awake; BeginInternal fetches them again and TryCommitInitialState fills any that
    /// are still null.
    /// </summary>
    private ZNetView _nview;
    private Character _character;
    private MonsterAI _ai;
    private SummonerMarker _marker;

    // Set before pending ZDO is committed
    private Humanoid _pendingOwner;
    /// <summary>
    /// Stays empty until ResolvePendingIdentity finds a Steam identity; an empty value blocks the
    /// commit.
    /// </summary>
    private string _pendingOwnerSteamId = string.Empty;
    private long _pendingOwnerId;
    private string _pendingOwnerName = string.Empty;
    private string _pendingPrefab = string.Empty;
    private GameObject _pendingFollowTarget;
    /// <summary>
    /// BeginInternal clamps this to at least 1, so 0 or a negative cap becomes 1.
    /// </summary>
    private int _pendingMaxInstances;

    /// <summary>
    /// Counts time spent pending; _tick counts down to the next follow refresh and starts at zero,
    /// so the first refresh runs on the first owner Update.
    /// </summary>
    private float _retryTimer = 0f;
    private float _tick;
    private bool _pendingInit;

    private void Awake()
    {
        _nview = GetComponent<ZNetView>();
        _character = GetComponent<Character>();
        _ai = GetComponent<MonsterAI>();
        _marker = GetComponent<SummonerMarker>();
    }

    /// <summary>
    /// Returns the existing component or adds one, so repeated calls on one object never stack
    /// duplicates.
    /// </summary>
    internal static SummonerState Ensure(GameObject go)
    {
        var c = go.GetComponent<SummonerState>();
        if (!c) c = go.AddComponent<SummonerState>();
        return c;
    }

    /// <summary>
    /// Entry point for a new summon; does nothing for a destroyed object or for an owner that is
    /// not a Humanoid.
    /// </summary>
    internal static void Begin(GameObject go, Character owner, string summonPrefab, int maxInstances)
    {
        if (!go) return;
        var h = owner as Humanoid;
        if (h == null) return;
        Ensure(go).BeginInternal(h, summonPrefab, maxInstances);
    }

    /// <summary>
    /// False when ZNet.instance is null.
    /// </summary>
    internal static bool IsServer() => ZNet.instance != null && ZNet.instance.IsServer();

    /// <summary>
    /// Resets every pending field so a reused component starts a fresh commit, and marks the
    /// creature tamed before any commit is attempted.
    /// </summary>
    private void BeginInternal(Humanoid owner, string summonPrefab, int maxInstances)
    {
        _nview = GetComponent<ZNetView>();
        _character = GetComponent<Character>();
        _ai = GetComponent<MonsterAI>();
        _marker = GetComponent<SummonerMarker>();

        if (_character != null) _character.SetTamed(true);

        _pendingOwner = owner;
        _pendingFollowTarget = owner.gameObject;
        _pendingPrefab = summonPrefab;
        _pendingMaxInstances = Mathf.Max(1, maxInstances);
        _pendingOwnerSteamId = string.Empty;
        _pendingOwnerId = 0L;
        _pendingOwnerName = owner.GetHoverName();
        _retryTimer = 0f;
        _tick = 0f;
        _pendingInit = true;

        // Only Player owners get a Steam id; for any other Humanoid the id stays empty, every
        // commit attempt fails, and the summon is removed after the timeout.
        if (owner is Player p) ResolvePendingIdentity(p);

        // Update turns itself off after death or timeout, so it is switched back on here to allow
        // commit retries.
        enabled = true;

        TryCommitInitialState();
    }

    private void Update()
    {
        // A dead summon stops following on the owning client and stops updating; nothing in Update
        // enables it again.
        if (_character != null && _character.IsDead())
        {
            if (_nview != null && _nview.IsValid() && _nview.IsOwner()) ClearFollowRuntime();
            enabled = false;
            return;
        }

        if (_pendingInit)
        {
            // Counts frame time, so roughly ten seconds of failed attempts end in removal with
            // OwnerIdentityFailed.
            _retryTimer += Time.deltaTime;
            if (_retryTimer > InitTimeoutSeconds)
            {
                _pendingInit = false;
                SummonerRemoval.TryRemove(gameObject, SummonerRemovalReason.OwnerIdentityFailed);
                enabled = false;
                return;
            }

            // While pending, nothing below runs; after a successful commit the same frame
            // continues to the follow refresh.
            if (!TryCommitInitialState()) return;
        }

        if (_nview == null || !_nview.IsValid()) return;
        // Only the ZDO owner drives follow, so peers do not each set the AI target.
        if (!_nview.IsOwner()) return;

        _tick -= Time.deltaTime;
        if (_tick > 0f) return;
        _tick = OwnerTickSeconds;

        EnsureFollowOwner();
    }

    /// <summary>
    /// Returns false and writes nothing while the net view, ZDO or owner identity is not yet
    /// available. On success it writes all keys, points the AI at the owner, ends pending and
    /// enforces the instance cap.
    /// </summary>
    private bool TryCommitInitialState()
    {
        if (_nview == null) _nview = GetComponent<ZNetView>();
        if (_character == null) _character = GetComponent<Character>();
        if (_ai == null) _ai = GetComponent<MonsterAI>();

        if (_nview == null || !_nview.IsValid()) return false;
        var z = _nview.GetZDO();
        if (z == null) return false;

        // Retries the identity lookup on each attempt while the Steam id is still empty.
        if (_pendingOwner is Player p && string.IsNullOrWhiteSpace(_pendingOwnerSteamId))
            ResolvePendingIdentity(p);

        _pendingOwnerSteamId = SummonerOwnerIdentity.NormalizeOwnerId(_pendingOwnerSteamId);
        if (string.IsNullOrWhiteSpace(_pendingOwnerSteamId)) return false;

        // The vanilla follow key is set to the owner name alongside the mod's own keys.
        z.Set(KeyOwnerSteamId, _pendingOwnerSteamId);
        z.Set(KeyOwner, _pendingOwnerId);
        z.Set(KeyOwnerName, _pendingOwnerName);
        z.Set(ZDOVars.s_follow, _pendingOwnerName);
        z.Set(KeyPrefab, _pendingPrefab);
        z.Set(ZDOVars.s_maxInstances, _pendingMaxInstances);

        ConfigureFollow(_pendingFollowTarget);

        _pendingInit = false;

        // Runs after the keys are written and passes this summon's ZDO id along with the prefab
        // and the cap.
        if (_pendingOwner != null)
            SummonerProgression.EnforceMaxInstances(_pendingPrefab, _pendingOwner, _pendingMaxInstances, z.m_uid);

        return true;
    }

    /// <summary>
    /// A successful Steam lookup replaces the plain safe name with its own safe name; on failure
    /// the Steam id is cleared, so the commit keeps failing until a later lookup succeeds.
    /// </summary>
    private void ResolvePendingIdentity(Player p)
    {
        _pendingOwnerId = p.GetPlayerID();
        _pendingOwnerName = SummonerOwnerIdentity.GetSafePlayerName(p);
        if (SummonerOwnerIdentity.TryGetSteamIdentity(p, out var steamId, out var safeName))
        {
            _pendingOwnerSteamId = SummonerOwnerIdentity.NormalizeOwnerId(steamId);
            _pendingOwnerName = safeName;
        }
        else
        {
            _pendingOwnerSteamId = string.Empty;
        }
    }

    /// <summary>
    /// Called from the UpdateSavedFollowTarget patch in place of the vanilla logic. Binds only
    /// after the commit, only on the ZDO owner, and only when the AI has no follow target yet.
    /// </summary>
    internal void BindFollowByIdentity()
    {
        if (_pendingInit) return;
        if (_ai == null || _nview == null || !_nview.IsValid()) return;
        if (!_nview.IsOwner()) return;
        if (_ai.GetFollowTarget() != null) return;

        var owner = ResolveOwner();
        if (owner == null) return;

        ConfigureFollow(owner.gameObject);
    }

    /// <summary>
    /// Runs every quarter second on the ZDO owner. With no resolvable owner player, follow is
    /// cleared. A newly resolved player must have a Steam identity before the ZDO is repaired and
    /// follow restored; otherwise follow is cleared and the check repeats on the next tick.
    /// </summary>
    private void EnsureFollowOwner()
    {
        if (_ai == null || _nview == null || !_nview.IsValid()) return;

        var z = _nview.GetZDO();
        if (z == null) return;

        var owner = ResolveOwner();
        if (owner == null)
        {
            _repairedOwner = null;
            ClearFollowRuntime();
            return;
        }

        if (_repairedOwner != owner)
        {
            if (!SummonerOwnerIdentity.TryGetSteamIdentity(owner, out var steamId, out var safeName))
            {
                ClearFollowRuntime();
                return;
            }

            SummonerOwnerIdentity.RepairOwnerZDO(_nview, z, steamId, safeName);
            _repairedOwner = owner;
        }

        ConfigureFollow(owner.gameObject);
    }

    // Cache for one-time ZDO repair when the same owner is resolved repeatedly in a session.
    private Player _repairedOwner;

    /// <summary>
    /// Prefers the marker's lookup; without a marker, it searches by the owner data stored in the
    /// ZDO.
    /// </summary>
    private Player ResolveOwner()
    {
        if (_marker == null) _marker = GetComponent<SummonerMarker>();
        if (_marker != null) return _marker.ResolveOwnerPlayer();

        var z = _nview != null && _nview.IsValid() ? _nview.GetZDO() : null;
        return z != null ? SummonerOwnerIdentity.FindOwnerPlayer(z) : null;
    }

    /// <summary>
    /// Skipping an unchanged target keeps the quarter-second refresh from resetting the patrol
    /// point and reassigning follow on every tick.
    /// </summary>
    private void ConfigureFollow(GameObject target)
    {
        if (_ai == null || target == null) return;
        if (_ai.GetFollowTarget() == target) return;
        _ai.ResetPatrolPoint();
        _ai.SetFollowTarget(target);
    }

    /// <summary>
    /// Always stops movement, even when no follow target was set.
    /// </summary>
    private void ClearFollowRuntime()
    {
        if (_ai == null) return;
        if (_ai.GetFollowTarget() != null) _ai.SetFollowTarget(null);
        _ai.StopMoving();
    }
}

/// <summary>Add summon runtime components to the prefab right after pool build.</summary>
[HarmonyPatch(typeof(ZNetScene), "Awake")]
internal static class ZNetScene_Awake_SummonComponents_Patch
{
    /// <summary>
    /// Runs for every registry entry each time ZNetScene awakes; prefabs that are missing or lack
    /// Character, ZNetView or MonsterAI are skipped unchanged. Each component is added only if
    /// absent, so a second Awake does not stack duplicates, while the unsummon effect is rebuilt
    /// every time.
    /// </summary>
    private static void Postfix(ZNetScene __instance)
    {
        foreach (var def in SummonerRegistry.All.Values)
        {
            var prefab = __instance.GetPrefab(def.Prefab);
            if (!prefab)
            {
                continue;
            }

            if (!prefab.GetComponent<Character>())
            {
                continue;
            }

            if (!prefab.GetComponent<ZNetView>())
            {
                continue;
            }

            if (!prefab.GetComponent<MonsterAI>())
            {
                continue;
            }

            if (!prefab.GetComponent<SummonerMarker>()) prefab.AddComponent<SummonerMarker>();
            if (!prefab.GetComponent<SummonerState>()) prefab.AddComponent<SummonerState>();
            if (!prefab.GetComponent<SummonerInteract>()) prefab.AddComponent<SummonerInteract>();
            if (!prefab.GetComponent<SummonerDeathCleanup>()) prefab.AddComponent<SummonerDeathCleanup>();

            var vfx = prefab.GetComponent<SummonerVfxProfile>();
            if (!vfx) vfx = prefab.AddComponent<SummonerVfxProfile>();
            vfx.UnSummonEffect = BuildUnSummonEffect(__instance, def);
        }
    }

    /// <summary>
    /// Order is VFX then SFX; names that are blank or not found in the scene are skipped, so the
    /// list can be empty.
    /// </summary>
    private static EffectList BuildUnSummonEffect(ZNetScene scene, SummonerRegistry.SummonDef def)
    {
        var list = new EffectList();
        var data = new List<EffectList.EffectData>();
        TryAddEffect(scene, data, def.UnspawnVfxPrefab);
        TryAddEffect(scene, data, def.UnspawnSfxPrefab);
        list.m_effectPrefabs = data.ToArray();
        return list;
    }

    private static void TryAddEffect(ZNetScene scene, List<EffectList.EffectData> data, string prefabName)
    {
        if (string.IsNullOrWhiteSpace(prefabName)) return;
        var prefab = scene.GetPrefab(prefabName);
        if (!prefab)
        {
            return;
        }
        data.Add(new EffectList.EffectData { m_prefab = prefab, m_enabled = true });
    }
}
