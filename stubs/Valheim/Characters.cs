// Stand-in for Valheim's creatures and players: Character (health, level, damage, death, movement),
// Humanoid (inventory, equipment, attacks), Player (local player, id, eitr, regeneration, teleport, death),
// Skills, status effects (SEMan, StatusEffect, SE_Stats) and HitData.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public interface Hoverable
{
    string GetHoverText();
    string GetHoverName();
}

public interface Interactable
{
    bool Interact(Humanoid user, bool hold, bool alt);
    bool UseItem(Humanoid user, ItemDrop.ItemData item);
}

public class HitData
{
    public DamageTypes m_damage;
    public Vector3 m_point;

    public enum DamageModifier
    {
        Normal,
        Resistant,
        Weak,
        Immune,
        Ignore,
        VeryResistant,
        VeryWeak
    }

    public struct DamageTypes
    {
        public float m_damage;
        public float m_blunt;
        public float m_slash;
        public float m_pierce;
        public float m_fire;
        public float m_frost;
        public float m_poison;
        public float m_spirit;

        public float GetTotalDamage() => m_damage + m_blunt + m_slash + m_pierce + m_fire + m_frost + m_poison + m_spirit;
    }

    public float GetTotalDamage() => m_damage.GetTotalDamage();
}

public class Character : MonoBehaviour, Hoverable
{
    public enum Faction
    {
        Players,
        AnimalsVeg,
        ForestMonsters,
        Undead,
        Demon,
        MountainMonsters,
        PlainsMonsters,
        MistlandsMonsters
    }

    private static readonly List<Character> s_characters = new();

    public string m_name = string.Empty;
    public Faction m_faction = Faction.ForestMonsters;
    public float m_health = 10f;
    public bool m_flying;
    public float m_speed = 5f;
    public EffectList m_deathEffects = new();
    [NonSerialized] public ZNetView m_nview;
    [NonSerialized] public SEMan m_seman;
    [NonSerialized] public Rigidbody m_body;
    [NonSerialized] public ZSyncAnimation m_zanim;
    [NonSerialized] public CharacterAnimEvent m_animEvent;
    [NonSerialized] public BaseAI m_baseAI;
    [NonSerialized] public Vector3 m_moveDir;
    [NonSerialized] public bool m_dead;
    private int m_localLevel = 1;
    private float m_localHealth = -1f;
    private float m_localMaxHealth = -1f;

    public static List<Character> GetAllCharacters() => s_characters;

    public virtual void Awake()
    {
        s_characters.Add(this);
        m_nview = GetComponent<ZNetView>();
        m_body = GetComponent<Rigidbody>();
        m_zanim = GetComponent<ZSyncAnimation>();
        m_animEvent = GetComponent<CharacterAnimEvent>();
        m_baseAI = GetComponent<BaseAI>();
        m_seman = new SEMan(this, m_nview);
        if (m_nview != null && m_nview.IsValid()) m_dead = m_nview.GetZDO().GetBool(ZDOVars.s_dead);
        SetupMaxHealth();
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        if (m_nview == null || !m_nview.IsOwner() || m_dead) return;
        m_seman.Update(Time.deltaTime);
        // The transform is moved directly and snapped to ground height unless flying. Valheim
        // drives character movement through the Rigidbody.
        if (m_moveDir.sqrMagnitude > 0f)
        {
            Vector3 move = m_flying ? m_moveDir : new Vector3(m_moveDir.x, 0f, m_moveDir.z);
            Vector3 position = transform.position + move.normalized * m_speed * Time.deltaTime;
            if (!m_flying) position.y = ZoneSystem.instance ? ZoneSystem.instance.GetGroundHeight(position) : 0f;
            transform.position = position;
        }
    }

    public virtual void OnDestroy()
    {
        s_characters.Remove(this);
    }

    private ZDO ValidZDO() => m_nview != null && m_nview.IsValid() ? m_nview.GetZDO() : null;

    public virtual bool IsPlayer() => false;
    public bool IsOwner() => m_nview != null && m_nview.IsOwner();
    public virtual Skills GetSkills() => null;
    public Faction GetFaction() => m_faction;
    public Vector3 GetLookDir() => transform.forward;
    public bool IsDead() => m_dead;
    public bool IsTamed() => ValidZDO()?.GetBool(ZDOVars.s_tamed) ?? false;

    public void SetTamed(bool tamed) => ValidZDO()?.Set(ZDOVars.s_tamed, tamed);

    public int GetLevel() => ValidZDO()?.GetInt(ZDOVars.s_level, 1) ?? m_localLevel;

    public void SetLevel(int level)
    {
        m_localLevel = level;
        ValidZDO()?.Set(ZDOVars.s_level, level);
        SetupMaxHealth();
    }

    public virtual void SetupMaxHealth() => SetMaxHealth(m_health * GetLevel());

    public float GetMaxHealth() =>
        ValidZDO() is { } zdo ? zdo.GetFloat(ZDOVars.s_maxHealth, m_health) : m_localMaxHealth >= 0f ? m_localMaxHealth : m_health;

    public void SetMaxHealth(float health)
    {
        if (ValidZDO() is { } zdo) zdo.Set(ZDOVars.s_maxHealth, health);
        else m_localMaxHealth = health;
        if (GetHealth() > health) SetHealth(health);
    }

    public float GetHealth() =>
        ValidZDO() is { } zdo ? zdo.GetFloat(ZDOVars.s_health, GetMaxHealth()) : m_localHealth >= 0f ? m_localHealth : GetMaxHealth();

    public void SetHealth(float health)
    {
        health = Mathf.Max(0f, health);
        if (ValidZDO() is { } zdo) zdo.Set(ZDOVars.s_health, health);
        else m_localHealth = health;
    }

    public void Heal(float hp)
    {
        if (m_dead || hp <= 0f) return;
        SetHealth(Mathf.Min(GetHealth() + hp, GetMaxHealth()));
    }

    public bool HaveHealth(float amount) => GetHealth() >= amount;
    public virtual bool HaveEitr(float amount = 0f) => true;

    public virtual void UseEitr(float eitr)
    {
    }

    public void UseHealth(float hp)
    {
        if (hp <= 0f) return;
        var hit = new HitData();
        hit.m_damage.m_damage = hp;
        hit.m_point = transform.position;
        ApplyDamage(hit, true, false);
    }

    /// <summary>
    /// showDamageText, triggerEffects and mod are ignored here. Valheim uses them for the floating
    /// damage text and hit effects.
    /// </summary>
    public void ApplyDamage(HitData hit, bool showDamageText, bool triggerEffects, HitData.DamageModifier mod = HitData.DamageModifier.Normal)
    {
        if (m_dead) return;
        float health = GetHealth() - hit.GetTotalDamage();
        SetHealth(health);
        OnDamaged(hit);
        if (health <= 0f) OnDeath();
    }

    public virtual void OnDamaged(HitData hit)
    {
    }

    public virtual void OnDeath()
    {
        m_dead = true;
        ValidZDO()?.Set(ZDOVars.s_dead, true);
        m_moveDir = Vector3.zero;
        m_deathEffects.Create(transform.position, transform.rotation);
        Output.Write($"{GetHoverName()} died");
        if (!IsPlayer()) Invoke(nameof(RemoveCorpse), 1f);
    }

    private void RemoveCorpse()
    {
        if (m_nview != null && m_nview.IsOwner()) ZNetScene.instance.Destroy(gameObject);
    }

    public void SetMoveDir(Vector3 dir) => m_moveDir = dir;

    public virtual void Message(MessageHud.MessageType type, string msg, int amount = 0, Sprite icon = null)
    {
    }

    public virtual string GetHoverText() => GetComponent<Tameable>() is { } tameable ? tameable.GetHoverText() : GetHoverName();
    public virtual string GetHoverName() => Localization.instance.Localize(m_name);
}

public class Humanoid : Character
{
    [NonSerialized] public ItemDrop.ItemData m_rightItem;
    [NonSerialized] public ItemDrop.ItemData m_leftItem;
    [NonSerialized] public ItemDrop.ItemData m_chestItem;
    [NonSerialized] public ItemDrop.ItemData m_legItem;
    [NonSerialized] public ItemDrop.ItemData m_helmetItem;
    [NonSerialized] public ItemDrop.ItemData m_shoulderItem;
    [NonSerialized] public ItemDrop.ItemData m_utilityItem;
    [NonSerialized] public Inventory m_inventory = new("Inventory");
    [NonSerialized] public Attack m_currentAttack;
    [NonSerialized] public Attack m_previousAttack;
    [NonSerialized] public VisEquipment m_visEquipment;
    [NonSerialized] public readonly HashSet<StatusEffect> m_equipmentStatusEffects = new();
    private float m_lastAttackTime;

    public override void Awake()
    {
        base.Awake();
        m_visEquipment = GetComponent<VisEquipment>();
    }

    public override void Start() => base.Start();

    public override void OnDestroy() => base.OnDestroy();

    public override void Update()
    {
        base.Update();
        if (m_currentAttack == null) return;
        m_currentAttack.Update(Time.deltaTime);
        if (!m_currentAttack.IsDone()) return;
        m_previousAttack = m_currentAttack;
        m_currentAttack = null;
    }

    public Inventory GetInventory() => m_inventory;

    /// <summary>
    /// Gives null when neither hand holds a weapon. Valheim falls back to the humanoid's unarmed
    /// weapon.
    /// </summary>
    public ItemDrop.ItemData GetCurrentWeapon() =>
        m_rightItem ?? (m_leftItem != null && m_leftItem.IsWeapon() ? m_leftItem : null);

    private IEnumerable<ItemDrop.ItemData> Slots() =>
        new[] { m_rightItem, m_leftItem, m_chestItem, m_legItem, m_helmetItem, m_shoulderItem, m_utilityItem }.Where(i => i != null);

    public bool StartAttack(Character target, bool secondaryAttack)
    {
        if (m_currentAttack != null || m_dead) return false;
        ItemDrop.ItemData weapon = GetCurrentWeapon();
        if (weapon == null) return false;
        // target and secondaryAttack are ignored, and the weapon's primary attack is always
        // cloned. Valheim uses the secondary attack when it is asked for.
        Attack attack = weapon.m_shared.m_attack.Clone();
        if (!attack.Start(this, m_body, m_zanim, m_animEvent, m_visEquipment, weapon, m_previousAttack, Time.time - m_lastAttackTime, 0f))
            return false;
        m_currentAttack = attack;
        m_lastAttackTime = Time.time;
        return true;
    }

    public bool EquipItem(ItemDrop.ItemData item, bool triggerEquipEffects = true)
    {
        if (item == null) return false;
        if (IsItemEquiped(item)) return true;
        switch (item.m_shared.m_itemType)
        {
            case ItemDrop.ItemData.ItemType.OneHandedWeapon:
            case ItemDrop.ItemData.ItemType.Tool:
                UnequipItem(m_rightItem, false);
                m_rightItem = item;
                break;
            case ItemDrop.ItemData.ItemType.TwoHandedWeapon:
                UnequipItem(m_rightItem, false);
                UnequipItem(m_leftItem, false);
                m_rightItem = item;
                break;
            case ItemDrop.ItemData.ItemType.Shield:
            case ItemDrop.ItemData.ItemType.Bow:
                if (m_rightItem?.m_shared.m_itemType == ItemDrop.ItemData.ItemType.TwoHandedWeapon) UnequipItem(m_rightItem, false);
                UnequipItem(m_leftItem, false);
                m_leftItem = item;
                break;
            case ItemDrop.ItemData.ItemType.Chest:
                UnequipItem(m_chestItem, false);
                m_chestItem = item;
                break;
            case ItemDrop.ItemData.ItemType.Legs:
                UnequipItem(m_legItem, false);
                m_legItem = item;
                break;
            case ItemDrop.ItemData.ItemType.Helmet:
                UnequipItem(m_helmetItem, false);
                m_helmetItem = item;
                break;
            case ItemDrop.ItemData.ItemType.Shoulder:
                UnequipItem(m_shoulderItem, false);
                m_shoulderItem = item;
                break;
            case ItemDrop.ItemData.ItemType.Utility:
                UnequipItem(m_utilityItem, false);
                m_utilityItem = item;
                break;
            default:
                return false;
        }

        item.m_equipped = true;
        SetupEquipment();
        if (triggerEquipEffects) TriggerEquipEffect(item);
        return true;
    }

    public void UnequipItem(ItemDrop.ItemData item, bool triggerEquipEffects = true)
    {
        if (item == null) return;
        if (m_rightItem == item) m_rightItem = null;
        if (m_leftItem == item) m_leftItem = null;
        if (m_chestItem == item) m_chestItem = null;
        if (m_legItem == item) m_legItem = null;
        if (m_helmetItem == item) m_helmetItem = null;
        if (m_shoulderItem == item) m_shoulderItem = null;
        if (m_utilityItem == item) m_utilityItem = null;
        item.m_equipped = false;
        SetupEquipment();
        if (triggerEquipEffects) TriggerEquipEffect(item);
    }

    public void UnequipAllItems()
    {
        foreach (ItemDrop.ItemData item in Slots().ToList()) UnequipItem(item, false);
    }

    public bool IsItemEquiped(ItemDrop.ItemData item) => item != null && Slots().Contains(item);

    public float GetEquipmentWeight() => Slots().Sum(i => i.m_shared.m_weight);

    public int GetSetCount(string setName) => Slots().Count(i => i.m_shared.m_setName == setName);

    public void TriggerEquipEffect(ItemDrop.ItemData item) => item.m_shared.m_equipEffect?.Create(transform.position, transform.rotation);

    public void SetupEquipment()
    {
        if (m_nview != null && m_nview.GetZDO() != null) UpdateEquipmentStatusEffects();
    }

    public void UpdateEquipmentStatusEffects()
    {
        var effects = new HashSet<StatusEffect>();
        foreach (ItemDrop.ItemData item in Slots())
        {
            ItemDrop.ItemData.SharedData shared = item.m_shared;
            if (shared.m_equipStatusEffect) effects.Add(shared.m_equipStatusEffect);
            if (shared.m_setStatusEffect && !string.IsNullOrEmpty(shared.m_setName) && GetSetCount(shared.m_setName) >= shared.m_setSize)
                effects.Add(shared.m_setStatusEffect);
        }

        foreach (StatusEffect effect in m_equipmentStatusEffects)
            if (!effects.Contains(effect)) m_seman.RemoveStatusEffect(effect.NameHash());
        foreach (StatusEffect effect in effects)
            if (!m_equipmentStatusEffects.Contains(effect)) m_seman.AddStatusEffect(effect);
        m_equipmentStatusEffects.Clear();
        m_equipmentStatusEffects.UnionWith(effects);
    }

    public bool DropItem(Inventory inventory, ItemDrop.ItemData item, int amount)
    {
        if (item == null || amount <= 0) return false;
        amount = Mathf.Min(amount, item.m_stack);
        UnequipItem(item, false);
        if (item.m_dropPrefab)
        {
            GameObject drop = Object.Instantiate(item.m_dropPrefab, transform.position + transform.forward + Vector3.up, Quaternion.identity);
            ItemDrop itemDrop = drop.GetComponent<ItemDrop>();
            itemDrop.m_itemData = item.Clone();
            itemDrop.m_itemData.m_stack = amount;
            itemDrop.m_itemData.m_equipped = false;
        }

        inventory.RemoveItem(item, amount);
        return true;
    }
}

public class Player : Humanoid
{
    public static Player m_localPlayer;
    private static readonly List<Player> s_players = new();
    public float m_baseEitr = 100f;
    public float m_regenInterval = 10f;
    public float m_healthRegen = 5f;
    public float m_eitrRegen = 5f;
    [NonSerialized] public bool m_debugFly;
    [NonSerialized] public float m_eitr = -1f;
    [NonSerialized] public Skills m_skills;
    private long m_playerID;
    private string m_playerName = "...";
    private float m_regenTimer;
    private bool m_teleporting;

    public static List<Player> GetAllPlayers() => s_players;

    public override void Awake()
    {
        base.Awake();
        s_players.Add(this);
        m_skills = GetComponent<Skills>();
        if (m_eitr < 0f) m_eitr = m_baseEitr;
    }

    public override void Start() => base.Start();

    public override void OnDestroy()
    {
        base.OnDestroy();
        s_players.Remove(this);
        if (m_localPlayer == this) m_localPlayer = null;
    }

    public override void Update()
    {
        base.Update();
        if (!IsOwner() || m_dead) return;
        // Health and eitr both refill in one step every m_regenInterval seconds. Valheim
        // regenerates eitr continuously over time.
        m_regenTimer += Time.deltaTime;
        if (m_regenTimer < m_regenInterval) return;
        m_regenTimer = 0f;
        float regenMultiplier = 1f;
        m_seman.ModifyHealthRegen(ref regenMultiplier);
        Heal(m_healthRegen * regenMultiplier);
        m_eitr = Mathf.Min(m_eitr + m_eitrRegen, GetMaxEitr());
    }

    public override bool IsPlayer() => true;
    public override Skills GetSkills() => m_skills;

    public void SetLocalPlayer()
    {
        m_localPlayer = this;
        Session.Current.Player = this;
    }

    public void SetPlayerID(long playerID, string name)
    {
        m_playerID = playerID;
        m_playerName = name;
        if (m_nview != null && m_nview.IsValid())
        {
            m_nview.GetZDO().Set(ZDOVars.s_playerID, playerID);
            m_nview.GetZDO().Set(ZDOVars.s_playerName, name);
        }
    }

    public long GetPlayerID() => m_playerID;
    public string GetPlayerName() => m_playerName;
    public override string GetHoverName() => m_playerName;
    public bool IsDebugFlying() => m_debugFly;

    public float GetEitr() => m_eitr;
    /// <summary>
    /// Maximum eitr is fixed at m_baseEitr here. In Valheim it comes mostly from eaten food.
    /// </summary>
    public float GetMaxEitr() => m_baseEitr;
    public override bool HaveEitr(float amount = 0f) => m_eitr >= amount;
    public override void UseEitr(float eitr) => m_eitr = Mathf.Max(0f, m_eitr - eitr);

    public override void Message(MessageHud.MessageType type, string msg, int amount = 0, Sprite icon = null)
    {
        Session session = Session.All().FirstOrDefault(s => s.Player == this);
        if (session == null || !MessageHud.instance) return;
        using (Session.Enter(session)) MessageHud.instance.ShowMessage(type, msg, amount, icon);
    }

    public override void OnDamaged(HitData hit)
    {
        base.OnDamaged(hit);
        if (this == Session.Host.Player && Hud.instance) Hud.instance.DamageFlash();
    }

    public override void OnDeath()
    {
        base.OnDeath();
        // Death here only unequips items and shows a message. Valheim also moves the inventory
        // into a tombstone at the death spot.
        UnequipAllItems();
        Message(MessageHud.MessageType.Center, "$msg_youdied");
        if (this == Session.Host.Player && Game.instance) Game.instance.RequestRespawn(3f);
    }

    public bool IsTeleportable() => m_inventory.GetAllItems().All(i => i.m_shared.m_teleportable);

    public bool TeleportTo(Vector3 pos, Quaternion rot, bool distantTeleport)
    {
        if (m_teleporting || !IsTeleportable())
        {
            Message(MessageHud.MessageType.Center, "$msg_noteleport");
            return false;
        }

        // The player is placed at once. Valheim's teleport is asynchronous and waits for the
        // destination area to load before placing the player.
        m_teleporting = true;
        transform.position = pos;
        transform.rotation = rot;
        m_teleporting = false;
        return true;
    }
}

public class Skills : MonoBehaviour
{
    public enum SkillType
    {
        None = 0,
        BloodMagic = 10
    }

    private readonly Dictionary<SkillType, float> m_levels = new();

    public float GetSkillLevel(SkillType type) => m_levels.TryGetValue(type, out float level) ? level : 0f;

    public void SetSkillLevel(SkillType type, float level) => m_levels[type] = Mathf.Clamp(level, 0f, 100f);

    public Dictionary<SkillType, float> GetLevels() => m_levels;
}

/// <summary>A character's status effects: added as copies of ObjectDB's, updated, removed.</summary>
public class SEMan
{
    public readonly List<StatusEffect> m_statusEffects = new();
    private readonly Character m_character;

    public SEMan(Character character, ZNetView nview)
    {
        // nview is not kept. Valheim's SEMan uses it to sync status effects over the network.
        m_character = character;
    }

    public StatusEffect AddStatusEffect(int nameHash, bool resetTime = false, int itemLevel = 0, float skillLevel = 0f, int variant = -1)
    {
        StatusEffect existing = GetStatusEffect(nameHash);
        if (existing)
        {
            if (resetTime) existing.ResetTime();
            return existing;
        }

        StatusEffect template = ObjectDB.instance ? ObjectDB.instance.GetStatusEffect(nameHash) : null;
        return template ? AddStatusEffect(template, resetTime, itemLevel, skillLevel) : null;
    }

    public StatusEffect AddStatusEffect(StatusEffect statusEffect, bool resetTime = false, int itemLevel = 0, float skillLevel = 0f)
    {
        StatusEffect existing = GetStatusEffect(statusEffect.NameHash());
        if (existing)
        {
            if (resetTime) existing.ResetTime();
            return existing;
        }

        // itemLevel and skillLevel are ignored, as is variant in the overload above. Valheim
        // passes the levels on to the new effect.
        StatusEffect clone = statusEffect.Clone();
        m_statusEffects.Add(clone);
        clone.Setup(m_character);
        return clone;
    }

    public bool RemoveStatusEffect(int nameHash, bool quiet = false)
    {
        StatusEffect effect = GetStatusEffect(nameHash);
        if (!effect) return false;
        m_statusEffects.Remove(effect);
        if (!quiet) effect.Stop();
        return true;
    }

    public bool RemoveStatusEffect(StatusEffect effect, bool quiet = false) => effect && RemoveStatusEffect(effect.NameHash(), quiet);

    public StatusEffect GetStatusEffect(int nameHash) => m_statusEffects.Find(se => se.NameHash() == nameHash);
    public bool HaveStatusEffect(int nameHash) => GetStatusEffect(nameHash) != null;
    public List<StatusEffect> GetStatusEffects() => m_statusEffects;

    public void Update(float dt)
    {
        foreach (StatusEffect effect in m_statusEffects.ToList())
        {
            effect.UpdateStatusEffect(dt);
            if (effect.IsDone()) RemoveStatusEffect(effect.NameHash());
        }
    }

    public void ModifyHealthRegen(ref float regenMultiplier)
    {
        foreach (StatusEffect effect in m_statusEffects) effect.ModifyHealthRegen(ref regenMultiplier);
    }
}

public class StatusEffect : ScriptableObject
{
    public string m_name = string.Empty;
    public string m_category = string.Empty;
    public string m_tooltip = string.Empty;
    public Sprite m_icon;
    public bool m_flashIcon;
    public bool m_cooldownIcon;
    public MessageHud.MessageType m_startMessageType = MessageHud.MessageType.TopLeft;
    public string m_startMessage = string.Empty;
    public MessageHud.MessageType m_stopMessageType = MessageHud.MessageType.TopLeft;
    public string m_stopMessage = string.Empty;
    public float m_ttl;
    public EffectList m_startEffects = new();
    [NonSerialized] public Character m_character;
    [NonSerialized] public float m_time;

    public int NameHash() => name.GetStableHashCode();

    public StatusEffect Clone()
    {
        StatusEffect clone = Instantiate(this);
        clone.name = name;
        return clone;
    }

    public virtual void Setup(Character character)
    {
        m_character = character;
        if (!string.IsNullOrEmpty(m_startMessage)) character.Message(m_startMessageType, m_startMessage);
        m_startEffects.Create(character.transform.position, character.transform.rotation);
    }

    public virtual void Stop()
    {
        if (!string.IsNullOrEmpty(m_stopMessage)) m_character.Message(m_stopMessageType, m_stopMessage);
    }

    public void ResetTime() => m_time = 0f;
    public virtual void UpdateStatusEffect(float dt) => m_time += dt;
    public virtual bool IsDone() => m_ttl > 0f && m_time > m_ttl;
    public virtual string GetIconText() => m_ttl > 0f ? Mathf.CeilToInt(m_ttl - m_time) + "s" : string.Empty;
    public virtual string GetTooltipString() => m_tooltip;

    public virtual void ModifyHealthRegen(ref float regenMultiplier)
    {
    }
}

public class SE_Stats : StatusEffect
{
    public float m_healthRegenMultiplier = 1f;

    public override void ModifyHealthRegen(ref float regenMultiplier) => regenMultiplier *= m_healthRegenMultiplier;
}
