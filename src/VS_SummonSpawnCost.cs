/*
 * Makes summon totems cost health and eitr as set per summon, tracks who owns each summon, and
 * tunes the idle sounds of summons. For an attack or item, the cost code finds the summon
 * definition from the drop prefab name of the weapon. Harmony patches use that definition to block
 * Attack.Start when health is short, to replace the results of GetAttackHealth and GetAttackEitr,
 * and to change the shared attack values only while a tooltip is built. VS_SummonState writes the
 * owner id, name, prefab, max-instance and ready keys into the summon's ZDO; it retries each frame
 * until an owner id resolves, then on the server points the AI's follow target at the matching
 * online player. VS_SteamOwnerIdentity finds that id by matching a character's ZDO id against the
 * ZNet player list. The last patches restart the idle-sound timer of marked summons and may swap
 * their idle sound prefab.
 */
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using Splatform;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Vikings_Summoner
{
  internal static class VS_SummonSpawnCost
  {
    /// <summary>
    /// Reads the private m_character of the Attack by reflection. It returns null when the attack
    /// is null, the field was not found, or the value is not a Character.
    /// </summary>
    private static Character GetAttackOwner(Attack attack)
    {
      Character character;
      if (attack == null || VS_SummonSpawnCost.FI_AttackCharacter == null)
      {
        character = null;
      }
      else
      {
        object value = VS_SummonSpawnCost.FI_AttackCharacter.GetValue(attack);
        character = (Character)(value is Character ? value : null);
      }
      return character;
    }

    /// <summary>
    /// Reads the private m_weapon of the Attack in the same way as GetAttackOwner, giving null when
    /// anything is missing.
    /// </summary>
    private static ItemDrop.ItemData GetAttackWeapon(Attack attack)
    {
      ItemDrop.ItemData itemData;
      if (attack == null || VS_SummonSpawnCost.FI_AttackWeapon == null)
      {
        itemData = null;
      }
      else
      {
        object value = VS_SummonSpawnCost.FI_AttackWeapon.GetValue(attack);
        itemData = (ItemDrop.ItemData)(value is ItemDrop.ItemData ? value : null);
      }
      return itemData;
    }

    private static bool TryGetSummonDef(Attack attack, out Mob_Registry.SummonDef def)
    {
      return VS_SummonSpawnCost.TryGetSummonDef(VS_SummonSpawnCost.GetAttackWeapon(attack), out def);
    }

    /// <summary>
    /// The lookup key is the drop prefab name run through Utils.GetPrefabName. A weapon with no
    /// drop prefab, or a blank name, counts as no summon totem, so callers keep the game's own
    /// values.
    /// </summary>
    private static bool TryGetSummonDef(ItemDrop.ItemData weapon, out Mob_Registry.SummonDef def)
    {
      def = null;
      GameObject dropPrefab = (weapon != null) ? weapon.m_dropPrefab : null;
      if (dropPrefab == null)
      {
        return false;
      }
      string prefabName = dropPrefab.name;
      string value = Utils.GetPrefabName(prefabName);
      if (string.IsNullOrWhiteSpace(value))
      {
        return false;
      }
      return Mob_Registry.TryGetByTotemPrefab(value, out def) && def != null;
    }

    private static float BuildHealthCost(Attack attack, Character owner, float originalCost)
    {
      return VS_SummonSpawnCost.BuildHealthCost(VS_SummonSpawnCost.GetAttackWeapon(attack), owner, originalCost);
    }

    /// <summary>
    /// For summon totems the cost is the owner's max health times the configured percent, with
    /// negative percents taken as 0, then passed to the summon-extra multiplier. For example, 150
    /// max health at 20 percent gives 30 before the multiplier. Owner must not be null here,
    /// because it is used without a check.
    /// </summary>
    private static float BuildHealthCost(ItemDrop.ItemData weapon, Character owner, float originalCost)
    {
      Mob_Registry.SummonDef def;
      if (!VS_SummonSpawnCost.TryGetSummonDef(weapon, out def) || def == null)
      {
        return originalCost;
      }
      float num = (float)owner.GetMaxHealth();
      float num2 = Mathf.Max(0f, (float)def.SpawnHealthPercentCE.Value);
      float summonCost = num * (num2 / 100f);
      return SE_SummonExtra.ApplySummonHealthCostMultiplier(owner, summonCost);
    }

    /// <summary>
    /// Gives the tooltip percent rather than a flat amount. With no owner, or a max health of 0 or
    /// less, the configured percent is returned unchanged. Otherwise it is turned into health, run
    /// through the multiplier and turned back into a percent. For example, 200 max health at 10
    /// percent gives 20, and if the multiplier returns 15 the result is 7.5.
    /// </summary>
    private static float BuildHealthPercent(ItemDrop.ItemData weapon, Character owner, float originalPercent)
    {
      Mob_Registry.SummonDef def;
      if (!VS_SummonSpawnCost.TryGetSummonDef(weapon, out def) || def == null)
      {
        return originalPercent;
      }
      float num = Mathf.Max(0f, (float)def.SpawnHealthPercentCE.Value);
      if (owner == null)
      {
        return num;
      }
      float maxHealth = owner.GetMaxHealth();
      if (maxHealth <= 0f)
      {
        return num;
      }
      float num2 = maxHealth * (num / 100f);
      float value = SE_SummonExtra.ApplySummonHealthCostMultiplier(owner, num2);
      return Mathf.Max(0f, value / maxHealth * 100f);
    }

    /// <summary>
    /// Eitr cost for a summon totem is the flat configured value, with a floor of 0. The game's
    /// eitr cost for the attack is dropped, not added to.
    /// </summary>
    private static float BuildEitrCost(Attack attack, float originalCost)
    {
      Mob_Registry.SummonDef def;
      if (!VS_SummonSpawnCost.TryGetSummonDef(attack, out def) || def == null)
      {
        return originalCost;
      }
      return Mathf.Max(0f, (float)def.SpawnEitrCE.Value);
    }

    private static float BuildEitrCost(ItemDrop.ItemData weapon, float originalCost)
    {
      Mob_Registry.SummonDef def;
      if (!VS_SummonSpawnCost.TryGetSummonDef(weapon, out def) || def == null)
      {
        return originalCost;
      }
      return Mathf.Max(0f, (float)def.SpawnEitrCE.Value);
    }

    /// <summary>
    /// Non-totem weapons always pass. A totem passes when its cost is 0 or less, or when the owner
    /// has the cost plus 0.1 in health. For example, a cost of 30 asks HaveHealth for 30.1.
    /// </summary>
    private static bool CanPaySummonHealthCost(ItemDrop.ItemData weapon, Character owner)
    {
      Mob_Registry.SummonDef summonDef;
      if (!VS_SummonSpawnCost.TryGetSummonDef(weapon, out summonDef))
      {
        return true;
      }
      float num = VS_SummonSpawnCost.BuildHealthCost(weapon, owner, 0f);
      return num <= 0f || owner.HaveHealth(num + 0.1f);
    }

    /// <summary>
    /// Both FieldInfo values are null if the field is not found; the getters above then return
    /// null, so no summon cost is applied.
    /// </summary>
    private static readonly FieldInfo FI_AttackCharacter = AccessTools.Field(typeof(Attack), "m_character");

    private static readonly FieldInfo FI_AttackWeapon = AccessTools.Field(typeof(Attack), "m_weapon");

    [HarmonyPatch(typeof(Attack), "Start", new Type[]
    {
      typeof(Humanoid),
      typeof(Rigidbody),
      typeof(ZSyncAnimation),
      typeof(CharacterAnimEvent),
      typeof(VisEquipment),
      typeof(ItemDrop.ItemData),
      typeof(Attack),
      typeof(float),
      typeof(float)
    })]
    private static class Patch_Attack_Start_BlockSummonIfMissingHealth
    {
      // Returning false skips the game's Attack.Start, so no attack starts and no cost is taken.
      // Only players get the health-bar flash and the centre message; other characters are just
      // blocked. A null character is let through.
      private static bool Prefix(Humanoid character, ItemDrop.ItemData weapon)
      {
        if (character == null)
        {
          return true;
        }
        if (VS_SummonSpawnCost.CanPaySummonHealthCost(weapon, character))
        {
          return true;
        }
        if (character.IsPlayer())
        {
          if (Hud.instance != null)
          {
            Hud.instance.FlashHealthBar();
          }
          Player player = character as Player;
          if (player != null)
          {
            ((Character)player).Message(MessageHud.MessageType.Center, "<color=red>$vs_summon_not_enough_health</color>", 0, (Sprite)null, false);
          }
        }
        return false;
      }
    }

    [HarmonyPatch(typeof(Attack), "GetAttackHealth")]
    private static class Patch_Attack_GetAttackHealth_SummonSpawnCost
    {
      /// <summary>
      /// Postfix on the game's health cost. Attacks whose owner can't be read keep the original
      /// result. Non-totem weapons get the original back from BuildHealthCost.
      /// </summary>
      private static void Postfix(Attack __instance, ref float __result)
      {
        Character attackOwner = VS_SummonSpawnCost.GetAttackOwner(__instance);
        if (attackOwner == null)
        {
          return;
        }
        __result = VS_SummonSpawnCost.BuildHealthCost(__instance, attackOwner, __result);
      }
    }

    [HarmonyPatch(typeof(Attack), "GetAttackEitr", new Type[0])]
    private static class Patch_Attack_GetAttackEitr_SummonSpawnCost
    {
      /// <summary>
      /// No owner check is needed, because the eitr cost does not depend on the owner.
      /// </summary>
      private static void Postfix(Attack __instance, ref float __result)
      {
        __result = VS_SummonSpawnCost.BuildEitrCost(__instance, __result);
      }
    }

    [HarmonyPatch(typeof(ItemDrop.ItemData), "GetTooltip", new Type[]
    {
      typeof(ItemDrop.ItemData),
      typeof(int),
      typeof(bool),
      typeof(float),
      typeof(int),
      typeof(bool)
    })]
    private static class Patch_ItemData_GetTooltip_SummonSpawnCost
    {
      // The attack object comes from m_shared, so it may be shared by every item of that type. The
      // prefix saves the old values first, then writes the summon costs for the tooltip. It sets
      // the flat health cost to 0 so the cost is carried only by the percent, worked out for the
      // local player. On early returns the state stays default, with Active false.
      private static void Prefix(ItemDrop.ItemData item, out VS_SummonSpawnCost.TooltipAttackState __state)
      {
        __state = default(VS_SummonSpawnCost.TooltipAttackState);
        if (((item != null) ? item.m_shared : null) == null)
        {
          return;
        }
        Mob_Registry.SummonDef summonDef;
        if (!VS_SummonSpawnCost.TryGetSummonDef(item, out summonDef) || summonDef == null)
        {
          return;
        }
        Attack attack = item.m_shared.m_attack;
        __state = new VS_SummonSpawnCost.TooltipAttackState(attack);
        Character localPlayer = Player.m_localPlayer;
        attack.m_attackEitr = VS_SummonSpawnCost.BuildEitrCost(item, attack.m_attackEitr);
        attack.m_attackHealth = 0f;
        attack.m_attackHealthPercentage = VS_SummonSpawnCost.BuildHealthPercent(item, localPlayer, attack.m_attackHealthPercentage);
      }

      // Harmony runs a finalizer even when GetTooltip throws. So the shared attack values written
      // by the prefix are put back whether or not the tooltip is built, and a default state from
      // an early return is skipped.
      private static void Finalizer(VS_SummonSpawnCost.TooltipAttackState __state)
      {
        if (!__state.Active)
        {
          return;
        }
        __state.Attack.m_attackEitr = __state.Eitr;
        __state.Attack.m_attackHealth = __state.Health;
        __state.Attack.m_attackHealthPercentage = __state.HealthPercentage;
      }
    }

    /// <summary>
    /// Holds the attack and its three cost values from before the tooltip prefix changed them.
    /// Active tells a real snapshot from the default one.
    /// </summary>
    private readonly struct TooltipAttackState
    {
      internal TooltipAttackState(Attack attack)
      {
        this.Active = true;
        this.Attack = attack;
        this.Eitr = attack.m_attackEitr;
        this.Health = attack.m_attackHealth;
        this.HealthPercentage = attack.m_attackHealthPercentage;
      }

      internal readonly bool Active;

      internal readonly Attack Attack;

      internal readonly float Eitr;

      internal readonly float Health;

      internal readonly float HealthPercentage;
    }
  }

  public sealed class VS_SummonState : MonoBehaviour
  {
    /// <summary>
    /// The component starts disabled so that Update does not run until BeginInternal has pending
    /// data to commit.
    /// </summary>
    private void Awake()
    {
      this._nview = base.GetComponent<ZNetView>();
      this._character = base.GetComponent<Character>();
      this._ai = base.GetComponent<MonsterAI>();
      base.enabled = false;
    }

    /// <summary>
    /// Reuses an existing VS_SummonState on the object, so calling it more than once gives the same
    /// component.
    /// </summary>
    internal static VS_SummonState Ensure(GameObject go)
    {
      VS_SummonState vs_SummonState = go.GetComponent<VS_SummonState>();
      if (!vs_SummonState)
      {
        vs_SummonState = go.AddComponent<VS_SummonState>();
      }
      return vs_SummonState;
    }

    /// <summary>
    /// Only Humanoid owners are accepted. A null object or an owner of another type leaves the
    /// summon with no state.
    /// </summary>
    internal static void Begin(GameObject go, Character owner, string summonPrefab, int maxInstances)
    {
      if (!go)
      {
        return;
      }
      Humanoid humanoid = owner as Humanoid;
      if (humanoid == null)
      {
        return;
      }
      VS_SummonState.Ensure(go).BeginInternal(humanoid, summonPrefab, maxInstances);
    }

    internal static bool IsServer()
    {
      return ZNet.instance != null && ZNet.instance.IsServer();
    }

    internal static bool TryGetZDO(GameObject go, out ZNetView nview, out ZDO zdo)
    {
      nview = (go ? go.GetComponent<ZNetView>() : null);
      zdo = ((nview != null && nview.IsValid()) ? nview.GetZDO() : null);
      return nview != null && zdo != null;
    }

    internal static bool TryGetOwnerSteamId(GameObject go, out string ownerSteamId)
    {
      ownerSteamId = string.Empty;
      ZDO zdo;
      ZNetView zNetView;
      if (!VS_SummonState.TryGetZDO(go, out zNetView, out zdo) || zdo == null)
      {
        return false;
      }
      ownerSteamId = VS_SteamOwnerIdentity.NormalizeOwnerId(zdo.GetString("VS_OwnerSteamID", string.Empty));
      return !string.IsNullOrWhiteSpace(ownerSteamId);
    }

    internal static string GetBasePrefab(GameObject go)
    {
      if (!go)
      {
        return string.Empty;
      }
      ZDO zdo;
      ZNetView zNetView;
      if (!VS_SummonState.TryGetZDO(go, out zNetView, out zdo) || zdo == null)
      {
        return Utils.GetPrefabName(go);
      }
      string @string = zdo.GetString("VS_SummonPrefab", string.Empty);
      if (string.IsNullOrWhiteSpace(@string))
      {
        return Utils.GetPrefabName(go);
      }
      return @string;
    }

    internal static bool IsReady(GameObject go)
    {
      ZDO zdo;
      ZNetView zNetView;
      return VS_SummonState.TryGetZDO(go, out zNetView, out zdo) && zdo != null && zdo.GetBool("VS_SummonReady", false);
    }

    /// <summary>
    /// Components are fetched again here, because Awake may not have cached them. maxInstances is
    /// kept at 1 or more, so 0 or a negative value becomes 1. Only Player owners get an owner id
    /// resolved. For any other Humanoid the id stays empty, the commit keeps failing, and Update
    /// removes the summon after the timeout. A first commit is tried at once; if it fails, Update
    /// retries each frame.
    /// </summary>
    private void BeginInternal(Humanoid owner, string summonPrefab, int maxInstances)
    {
      this._nview = base.GetComponent<ZNetView>();
      this._character = base.GetComponent<Character>();
      this._ai = base.GetComponent<MonsterAI>();
      if (this._character != null)
      {
        this._character.SetTamed(true);
      }
      this._pendingOwner = owner;
      this._pendingFollowTarget = ((Component)owner).gameObject;
      this._pendingPrefab = summonPrefab;
      this._pendingMaxInstances = Mathf.Max(1, maxInstances);
      this._pendingOwnerSteamId = string.Empty;
      this._pendingOwnerId = 0L;
      this._pendingOwnerName = ((Character)owner).GetHoverName();
      this._retryTimer = 0f;
      this._tick = 0f;
      this._pendingInit = true;
      Player player = owner as Player;
      if (player != null)
      {
        this.ResolvePendingIdentity(player);
      }
      base.enabled = true;
      this.TryCommitInitialState();
    }

    /// <summary>
    /// A dead summon drops its follow target and switches the component off for good. While init is
    /// pending, the timer counts up toward InitTimeoutSeconds; on a successful commit, the rest of
    /// the method runs in that same frame. After that, only the server that owns the view keeps
    /// re-checking the follow target, and it does so every ServerTickSeconds.
    /// </summary>
    private void Update()
    {
      if (this._character != null && this._character.IsDead())
      {
        this.ClearFollowRuntime();
        base.enabled = false;
        return;
      }
      if (this._pendingInit)
      {
        this._retryTimer += Time.deltaTime;
        // After 10 seconds without a resolved owner id, the server removes the summon with the
        // reason OwnerIdentityFailed; clients only stop retrying.
        if (this._retryTimer > InitTimeoutSeconds)
        {
          this._pendingInit = false;
          if (VS_SummonState.IsServer())
          {
            VS_SummonRemoval.TryRemove(base.gameObject, VS_SummonRemovalReason.OwnerIdentityFailed);
          }
          base.enabled = false;
          return;
        }
        if (!this.TryCommitInitialState())
        {
          return;
        }
      }
      if (!VS_SummonState.IsServer())
      {
        return;
      }
      if (this._nview == null || !this._nview.IsValid())
      {
        return;
      }
      if (!this._nview.IsOwner())
      {
        return;
      }
      // _tick starts at 0, so the first follow check runs at once; after that, one runs every 0.25
      // seconds.
      this._tick -= Time.deltaTime;
      if (this._tick > 0f)
      {
        return;
      }
      this._tick = ServerTickSeconds;
      this.EnsureFollowOwner();
    }

    /// <summary>
    /// Returns false, leaving init pending, until the view has a valid ZDO and a non-blank owner
    /// id. It writes all owner and summon keys at once, and the follow key gets the owner name. The
    /// ready flag is written before max instances are enforced for this prefab and owner.
    /// </summary>
    private bool TryCommitInitialState()
    {
      if (this._nview == null)
      {
        this._nview = base.GetComponent<ZNetView>();
      }
      if (this._character == null)
      {
        this._character = base.GetComponent<Character>();
      }
      if (this._ai == null)
      {
        this._ai = base.GetComponent<MonsterAI>();
      }
      if (this._nview == null || !this._nview.IsValid())
      {
        return false;
      }
      ZDO zdo = this._nview.GetZDO();
      if (zdo == null)
      {
        return false;
      }
      Player player = this._pendingOwner as Player;
      if (player != null && string.IsNullOrWhiteSpace(this._pendingOwnerSteamId))
      {
        this.ResolvePendingIdentity(player);
      }
      this._pendingOwnerSteamId = VS_SteamOwnerIdentity.NormalizeOwnerId(this._pendingOwnerSteamId);
      if (string.IsNullOrWhiteSpace(this._pendingOwnerSteamId))
      {
        return false;
      }
      zdo.Set("VS_OwnerSteamID", this._pendingOwnerSteamId);
      zdo.Set("VS_OwnerID", this._pendingOwnerId);
      zdo.Set("VS_OwnerName", this._pendingOwnerName);
      zdo.Set(ZDOVars.s_follow, this._pendingOwnerName);
      zdo.Set("VS_SummonPrefab", this._pendingPrefab);
      zdo.Set(ZDOVars.s_maxInstances, this._pendingMaxInstances);
      zdo.Set("VS_SummonReady", true);
      this.ConfigureFollow(this._pendingFollowTarget);
      this._pendingInit = false;
      if (this._pendingOwner != null)
      {
        VS_SummonProgression.EnforceMaxInstances(this._pendingPrefab, this._pendingOwner, this._pendingMaxInstances);
      }
      return true;
    }

    /// <summary>
    /// Sets the owner id and a fallback name from the player first. If an identity is found, its id
    /// and name replace them; if not, the id is cleared so TryCommitInitialState keeps waiting.
    /// </summary>
    private void ResolvePendingIdentity(Player p)
    {
      this._pendingOwnerId = p.GetPlayerID();
      this._pendingOwnerName = VS_SummonState.GetSafePlayerName(p);
      string text;
      string text2;
      if (VS_SteamOwnerIdentity.TryGetSteamIdentity(p, out text, out text2))
      {
        this._pendingOwnerSteamId = VS_SteamOwnerIdentity.NormalizeOwnerId(text);
        this._pendingOwnerName = text2;
        return;
      }
      this._pendingOwnerSteamId = string.Empty;
    }

    /// <summary>
    /// If the stored owner is not online, or has no identity, the summon stops following and stops
    /// moving. When the owner is found, the ZDO owner data is rewritten if it differs, and the
    /// follow target is set to that player.
    /// </summary>
    private void EnsureFollowOwner()
    {
      if (this._ai == null || this._nview == null || !this._nview.IsValid())
      {
        return;
      }
      ZDO zdo = this._nview.GetZDO();
      if (zdo == null)
      {
        return;
      }
      Player player;
      if (!this.TryFindOwnerPlayer(zdo, out player) || player == null)
      {
        this.ClearFollowRuntime();
        return;
      }
      string text;
      string text2;
      if (!VS_SteamOwnerIdentity.TryGetSteamIdentity(player, out text, out text2))
      {
        this.ClearFollowRuntime();
        return;
      }
      VS_SteamOwnerIdentity.RepairOwnerZDO(this._nview, zdo, text, text2);
      this.ConfigureFollow(((Component)player).gameObject);
    }

    /// <summary>
    /// Scans every loaded player and compares ids by ordinal match after trimming. The first match
    /// wins, and a blank stored id never matches.
    /// </summary>
    private bool TryFindOwnerPlayer(ZDO zdo, out Player owner)
    {
      owner = null;
      string value = VS_SteamOwnerIdentity.NormalizeOwnerId(zdo.GetString("VS_OwnerSteamID", string.Empty));
      if (string.IsNullOrWhiteSpace(value))
      {
        return false;
      }
      List<Player> allPlayers = Player.GetAllPlayers();
      if (allPlayers == null || allPlayers.Count == 0)
      {
        return false;
      }
      for (int i = 0; i < allPlayers.Count; i++)
      {
        Player player = allPlayers[i];
        if (!(player == null))
        {
          string a;
          string text;
          if (VS_SteamOwnerIdentity.TryGetSteamIdentity(player, out a, out text) && string.Equals(value, VS_SteamOwnerIdentity.NormalizeOwnerId(a), StringComparison.Ordinal))
          {
            owner = player;
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Returns early when the target is already set, so the patrol point is not reset on each 0.25
    /// s tick.
    /// </summary>
    private void ConfigureFollow(GameObject target)
    {
      if (this._ai == null || target == null)
      {
        return;
      }
      if (this._ai.GetFollowTarget() == target)
      {
        return;
      }
      this._ai.ResetPatrolPoint();
      this._ai.SetFollowTarget(target);
    }

    private void ClearFollowRuntime()
    {
      if (this._ai == null)
      {
        return;
      }
      if (this._ai.GetFollowTarget() != null)
      {
        this._ai.SetFollowTarget(null);
      }
      this._ai.StopMoving();
    }

    /// <summary>
    /// A name that is empty, whitespace or exactly "..." is replaced by the hover name.
    /// </summary>
    private static string GetSafePlayerName(Player player)
    {
      string text = player.GetPlayerName();
      bool flag = string.IsNullOrWhiteSpace(text) || text == "...";
      if (flag)
      {
        text = player.GetHoverName();
      }
      return text;
    }

    /// <summary>
    /// These ZDO key strings are read elsewhere by name. Changing one would stop summons that were
    /// already saved from being recognised.
    /// </summary>
    internal const string KeyOwnerSteamId = "VS_OwnerSteamID";

    internal const string KeyOwner = "VS_OwnerID";

    internal const string KeyOwnerName = "VS_OwnerName";

    internal const string KeyPrefab = "VS_SummonPrefab";

    internal const string KeyReady = "VS_SummonReady";

    private const float ServerTickSeconds = 0.25f;

    private const float InitTimeoutSeconds = 10f;

    private ZNetView _nview;

    private Character _character;

    private MonsterAI _ai;

    private Humanoid _pendingOwner;

    private GameObject _pendingFollowTarget;

    private string _pendingOwnerSteamId = string.Empty;

    private string _pendingOwnerName = string.Empty;

    private string _pendingPrefab = string.Empty;

    private long _pendingOwnerId;

    private int _pendingMaxInstances;

    private float _retryTimer;

    private float _tick;

    private bool _pendingInit;
  }

  internal static class VS_SteamOwnerIdentity
  {
    /// <summary>
    /// playerName is filled even when the method returns false. The ZNet player list is tried
    /// first. Only when that fails, and only for the local player, is the local UserInfo id used,
    /// and its name is used when it is not blank. So a remote player with no list entry gives
    /// false.
    /// </summary>
    internal static bool TryGetSteamIdentity(global::Player player, out string steamId, out string playerName)
    {
      steamId = string.Empty;
      playerName = string.Empty;
      if (player == null)
      {
        return false;
      }
      playerName = VS_SteamOwnerIdentity.GetSafePlayerName(player);
      string idText;
      if (VS_SteamOwnerIdentity.TryGetSteamIdByCharacterZdo(player, out idText))
      {
        steamId = VS_SteamOwnerIdentity.NormalizeOwnerId(idText);
        return !string.IsNullOrWhiteSpace(steamId);
      }
      Player localPlayer = global::Player.m_localPlayer;
      if (player != localPlayer)
      {
        return false;
      }
      UserInfo localUser = UserInfo.GetLocalUser();
      steamId = VS_SteamOwnerIdentity.NormalizeOwnerId(localUser.UserId.ToString());
      if (!string.IsNullOrWhiteSpace(localUser.Name))
      {
        playerName = localUser.Name;
      }
      return !string.IsNullOrWhiteSpace(steamId);
    }

    /// <summary>
    /// A blank id on either side never counts as the same owner, so two blank ids do not match.
    /// </summary>
    internal static bool IsSameOwner(ZDO zdo, string steamId)
    {
      if (zdo == null)
      {
        return false;
      }
      string id = zdo.GetString("VS_OwnerSteamID", string.Empty);
      string y = VS_SteamOwnerIdentity.NormalizeOwnerId(steamId);
      string x = VS_SteamOwnerIdentity.NormalizeOwnerId(id);
      return !string.IsNullOrWhiteSpace(x) && !string.IsNullOrWhiteSpace(y) && string.Equals(x, y, StringComparison.Ordinal);
    }

    /// <summary>
    /// The server takes ownership of the view if it does not have it; any other caller that is not
    /// the owner returns without writing. Each key is written only when its value differs. A blank
    /// player name leaves both name and follow keys as they are.
    /// </summary>
    internal static void RepairOwnerZDO(ZNetView nview, ZDO zdo, string steamId, string playerName)
    {
      if (nview == null || zdo == null)
      {
        return;
      }
      steamId = VS_SteamOwnerIdentity.NormalizeOwnerId(steamId);
      if (string.IsNullOrWhiteSpace(steamId))
      {
        return;
      }
      if (!nview.IsOwner() && ZNet.instance != null && ZNet.instance.IsServer())
      {
        nview.ClaimOwnership();
      }
      if (!nview.IsOwner())
      {
        return;
      }
      if (!string.Equals(VS_SteamOwnerIdentity.NormalizeOwnerId(zdo.GetString("VS_OwnerSteamID", string.Empty)), steamId, StringComparison.Ordinal))
      {
        zdo.Set("VS_OwnerSteamID", steamId);
      }
      if (!string.IsNullOrWhiteSpace(playerName) && !string.Equals(zdo.GetString("VS_OwnerName", string.Empty), playerName, StringComparison.Ordinal))
      {
        zdo.Set("VS_OwnerName", playerName);
      }
      if (!string.IsNullOrWhiteSpace(playerName) && !string.Equals(zdo.GetString(ZDOVars.s_follow, string.Empty), playerName, StringComparison.Ordinal))
      {
        zdo.Set(ZDOVars.s_follow, playerName);
      }
    }

    /// <summary>
    /// Null or whitespace gives an empty string; any other value is trimmed, so " 123 " becomes
    /// "123". All id comparisons go through this.
    /// </summary>
    internal static string NormalizeOwnerId(string id)
    {
      if (!string.IsNullOrWhiteSpace(id))
      {
        return id.Trim();
      }
      return string.Empty;
    }

    /// <summary>
    /// The player's character ZDO id is matched against m_characterID in ZNet's player list, and
    /// the user id of that entry is returned as text. A none id, an invalid view or an empty list
    /// gives false.
    /// </summary>
    private static bool TryGetSteamIdByCharacterZdo(global::Player player, out string steamId)
    {
      steamId = string.Empty;
      if (player == null)
      {
        return false;
      }
      if (ZNet.instance == null)
      {
        return false;
      }
      ZNetView component = player.GetComponent<ZNetView>();
      if (component == null || !component.IsValid())
      {
        return false;
      }
      ZDO zdo = component.GetZDO();
      if (zdo == null)
      {
        return false;
      }
      ZDOID uid = zdo.m_uid;
      if (uid.IsNone())
      {
        return false;
      }
      List<ZNet.PlayerInfo> playerList = ZNet.instance.GetPlayerList();
      if (playerList == null || playerList.Count == 0)
      {
        return false;
      }
      for (int i = 0; i < playerList.Count; i++)
      {
        ZNet.PlayerInfo playerInfo = playerList[i];
        if (!playerInfo.m_characterID.IsNone() && playerInfo.m_characterID == uid)
        {
          steamId = VS_SteamOwnerIdentity.NormalizeOwnerId(playerInfo.m_userInfo.m_id.ToString());
          return !string.IsNullOrWhiteSpace(steamId);
        }
      }
      return false;
    }

    private static string GetSafePlayerName(global::Player player)
    {
      string text = player.GetPlayerName();
      bool flag = string.IsNullOrWhiteSpace(text) || text == "...";
      if (flag)
      {
        text = player.GetHoverName();
      }
      return text;
    }
  }

  internal static class Registrations_MobsVoice
  {
    public static void RegisterMobsVoice()
    {
      Vikings_SummonerPlugin.SetupIdleVoiceRules();
    }
  }

  [HarmonyPatch(typeof(ZNetScene), "Awake")]
  internal static class VS_IdleVoice_ZNetScene_Awake_Patch
  {
    /// <summary>
    /// Runs after ZNetScene.Awake so that the idle voice rules are checked once the scene's prefabs
    /// have been set up.
    /// </summary>
    private static void Postfix()
    {
      Vikings_SummonerPlugin.ValidateIdleVoiceRules();
    }
  }

  internal static class VS_SummonVoicePrefabResolver
  {
    /// <summary>
    /// An AI that is null or destroyed gives false with an empty name. Otherwise the name comes
    /// from the AI's ZDO through VS_RuntimeLookup.
    /// </summary>
    internal static bool TryGetMobPrefabName(BaseAI ai, out string mobPrefabName)
    {
      mobPrefabName = string.Empty;
      if (!ai)
      {
        return false;
      }
      return VS_RuntimeLookup.TryGetPrefabNameFromZdo(ai, out mobPrefabName);
    }
  }

  internal static class VS_SummonIdleVoiceScheduler
  {
    /// <summary>
    /// The interval has a floor of 0.01 and the chance is clamped to 0 to 1, so an interval of 0
    /// becomes 0.01 and a chance of 1.5 becomes 1. The old DoIdleSound invoke is cancelled before
    /// the new one starts, so only one timer runs. The interval is used as both the first delay and
    /// the repeat time. If either reflected method is missing, the AI is left as it was.
    /// </summary>
    internal static bool Rebind(BaseAI ai, float interval, float chance)
    {
      if (!ai)
      {
        return false;
      }
      if (VS_SummonIdleVoiceScheduler.CancelInvokeStringMethod == null || VS_SummonIdleVoiceScheduler.InvokeRepeatingMethod == null)
      {
        return false;
      }
      float num = Mathf.Max(0.01f, interval);
      float num2 = Mathf.Clamp01(chance);
      ai.m_idleSoundInterval = num;
      ai.m_idleSoundChance = num2;
      VS_SummonIdleVoiceScheduler.CancelInvokeStringMethod.Invoke(ai, new object[]
      {
        "DoIdleSound"
      });
      VS_SummonIdleVoiceScheduler.InvokeRepeatingMethod.Invoke(ai, new object[]
      {
        "DoIdleSound",
        num,
        num
      });
      return true;
    }

    /// <summary>
    /// Looked up through reflection as MonoBehaviour.CancelInvoke(string) and
    /// InvokeRepeating(string, float, float); both are null if not found, and Rebind then does
    /// nothing.
    /// </summary>
    private static readonly MethodInfo CancelInvokeStringMethod = AccessTools.Method(typeof(MonoBehaviour), "CancelInvoke", new Type[]
    {
      typeof(string)
    }, null);

    private static readonly MethodInfo InvokeRepeatingMethod = AccessTools.Method(typeof(MonoBehaviour), "InvokeRepeating", new Type[]
    {
      typeof(string),
      typeof(float),
      typeof(float)
    }, null);

    private const string IdleMethodName = "DoIdleSound";
  }

  [HarmonyPatch(typeof(BaseAI), "Awake")]
  internal static class VS_SummonIdleVoice_BaseAI_Awake_Patch
  {
    /// <summary>
    /// Only AIs with a VS_SummonMarker are changed. The interval and chance are applied whenever
    /// the marker is present, while the prefab swap also needs the override setting, a rule for
    /// this mob and a prefab that resolves.
    /// </summary>
    private static void Postfix(BaseAI __instance)
    {
      if (!__instance)
      {
        return;
      }
      VS_SummonMarker vs_SummonMarker;
      if (!((Component)__instance).TryGetComponent<VS_SummonMarker>(out vs_SummonMarker))
      {
        return;
      }
      VS_SummonIdleVoiceScheduler.Rebind(__instance, Vikings_SummonerPlugin.CE_IdleSfxSoundInterval.Value, Vikings_SummonerPlugin.CE_IdleSfxSoundChance.Value);
      if (!Vikings_SummonerPlugin.CE_IdleSfxOverrideEnabled.Value)
      {
        return;
      }
      string text;
      if (!VS_SummonVoicePrefabResolver.TryGetMobPrefabName(__instance, out text))
      {
        return;
      }
      Vikings_SummonerPlugin.VS_IdleVoiceRule vs_IdleVoiceRule;
      if (!Vikings_SummonerPlugin.IdleVoiceRulesByMob.TryGetValue(text, out vs_IdleVoiceRule))
      {
        return;
      }
      GameObject gameObject;
      if (!VS_RuntimeLookup.TryGetPrefabByName(Vikings_SummonerPlugin.ResolveIdleVoicePrefabName(vs_IdleVoiceRule), out gameObject))
      {
        return;
      }
      EffectList m_idleSound = __instance.m_idleSound;
      EffectList.EffectData[] m_effectPrefabs = m_idleSound.m_effectPrefabs;
      if (m_effectPrefabs == null || m_effectPrefabs.Length == 0)
      {
        return;
      }
      // Builds a new array in which each effect whose prefab name exactly matches the rule's
      // original name points at the replacement. Entries with no prefab, or with other names, are
      // copied as they are.
      bool flag = false;
      EffectList.EffectData[] array = new EffectList.EffectData[m_effectPrefabs.Length];
      for (int i = 0; i < m_effectPrefabs.Length; i++)
      {
        EffectList.EffectData effectData = m_effectPrefabs[i];
        GameObject prefab = effectData.m_prefab;
        if (prefab)
        {
          string text2 = ((Object)prefab).name ?? string.Empty;
          if (string.Equals(text2, vs_IdleVoiceRule.OriginalPrefabName, StringComparison.Ordinal))
          {
            effectData.m_prefab = gameObject;
            flag = true;
          }
        }
        array[i] = effectData;
      }
      // With no match, the AI's effect list is left untouched.
      if (!flag)
      {
        return;
      }
      m_idleSound.m_effectPrefabs = array;
      __instance.m_idleSound = m_idleSound;
    }
  }
}
