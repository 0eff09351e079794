// Stand-in for Valheim's creature behaviour and abilities: BaseAI/MonsterAI (targets, following, idle
// sounds, movement), Tameable (follow, summon unsummoning, hover and use), Attack (start checks, then the
// next update pays eitr and health and fires the projectile), SpawnAbility, projectiles and small parts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class BaseAI : MonoBehaviour
{
    public EffectList m_idleSound = new();
    public float m_idleSoundInterval = 5f;
    public float m_idleSoundChance = 0.5f;
    public float m_viewRange = 30f;
    public bool m_passiveAggresive;
    [NonSerialized] public Character m_character;
    [NonSerialized] public ZNetView m_nview;
    [NonSerialized] public Vector3 m_patrolPoint;

    public virtual void Awake()
    {
        m_character = GetComponent<Character>();
        m_nview = GetComponent<ZNetView>();
        m_patrolPoint = transform.position;
        if (m_nview != null && m_nview.IsOwner() && m_nview.GetZDO().GetLong(ZDOVars.s_spawnTime) == 0L)
            m_nview.GetZDO().Set(ZDOVars.s_spawnTime, ZNet.instance.GetTime().Ticks);
        InvokeRepeating(nameof(DoIdleSound), m_idleSoundInterval, m_idleSoundInterval);
    }

    public virtual void Update()
    {
        if (m_nview != null && m_nview.IsOwner() && m_character && !m_character.IsDead()) UpdateAI(Time.deltaTime);
    }

    public virtual bool UpdateAI(float dt) => m_nview != null && m_nview.IsOwner() && m_character && !m_character.IsDead();

    public void DoIdleSound()
    {
        if (!m_character || m_character.IsDead()) return;
        if (Random.value > m_idleSoundChance) return;
        m_idleSound.Create(transform.position, Quaternion.identity);
    }

    /// <summary>
    /// The run flag is ignored here, so creatures never run; in Valheim, MoveTowards also sets the
    /// character running when run is true.
    /// </summary>
    public void MoveTowards(Vector3 dir, bool run) => m_character.SetMoveDir(dir);

    public void StopMoving() => m_character.SetMoveDir(Vector3.zero);

    public void ResetPatrolPoint() => m_patrolPoint = transform.position;

    public bool IsEnemy(Character other) => IsEnemy(m_character, other);

    public static bool IsEnemy(Character a, Character b)
    {
        if (!a || !b || a == b) return false;
        bool aTamed = a.IsTamed(), bTamed = b.IsTamed();
        bool aPlayerSide = aTamed || a.GetFaction() == Character.Faction.Players;
        bool bPlayerSide = bTamed || b.GetFaction() == Character.Faction.Players;
        if (aPlayerSide || bPlayerSide) return aPlayerSide != bPlayerSide;
        return a.GetFaction() != b.GetFaction();
    }

    private static IEnumerable<Character> EnemiesNear(Character me, Vector3 point, float maxDistance) =>
        Character.GetAllCharacters().Where(c => c && !c.IsDead() && IsEnemy(me, c) &&
                                                Vector3.Distance(c.transform.position, point) <= maxDistance);

    public static Character FindClosestEnemy(Character me, Vector3 point, float maxDistance) =>
        EnemiesNear(me, point, maxDistance).OrderBy(c => Vector3.Distance(c.transform.position, point)).FirstOrDefault();

    public static Character FindRandomEnemy(Character me, Vector3 point, float maxDistance)
    {
        List<Character> enemies = EnemiesNear(me, point, maxDistance).ToList();
        return enemies.Count > 0 ? enemies[Random.Range(0, enemies.Count)] : null;
    }

    public virtual bool IsAlerted() => false;
    public virtual bool HaveTarget() => false;
}

public class StaticTarget : MonoBehaviour
{
}

public class MonsterAI : BaseAI
{
    public float m_followStopDistance = 3f;
    [NonSerialized] public Character m_targetCreature;
    [NonSerialized] public StaticTarget m_targetStatic;
    [NonSerialized] public GameObject m_follow;

    public override void Awake() => base.Awake();

    /// <summary>
    /// This stub only walks the creature to within 1.5 units of the closest enemy and never
    /// attacks, whereas Valheim's MonsterAI also chooses and performs attacks on its target.
    /// </summary>
    public override bool UpdateAI(float dt)
    {
        if (!base.UpdateAI(dt)) return false;
        if (m_targetCreature && (m_targetCreature.IsDead() || !IsEnemy(m_targetCreature))) m_targetCreature = null;
        if (!m_targetCreature) m_targetCreature = FindClosestEnemy(m_character, transform.position, m_viewRange);
        if (m_targetCreature)
        {
            MoveTo(m_targetCreature.transform.position, 1.5f);
            return true;
        }

        if (m_follow) MoveTo(m_follow.transform.position, m_followStopDistance);
        else StopMoving();
        return true;
    }

    private void MoveTo(Vector3 target, float stopDistance)
    {
        Vector3 delta = target - transform.position;
        if (!m_character.m_flying) delta.y = 0f;
        if (delta.magnitude <= stopDistance) StopMoving();
        else MoveTowards(delta.normalized, true);
    }

    public Character GetTargetCreature() => m_targetCreature;
    public StaticTarget GetStaticTarget() => m_targetStatic;
    public GameObject GetFollowTarget() => m_follow;
    public void SetFollowTarget(GameObject go) => m_follow = go;
    public override bool IsAlerted() => m_targetCreature;
    public override bool HaveTarget() => m_targetCreature || m_targetStatic;
}

public class Tameable : MonoBehaviour, Interactable, Hoverable
{
    public float m_unSummonDistance;
    public EffectList m_unSummonEffect = new();
    [NonSerialized] public Character m_character;
    [NonSerialized] public ZNetView m_nview;
    [NonSerialized] public MonsterAI m_monsterAI;

    private void Awake()
    {
        m_character = GetComponent<Character>();
        m_nview = GetComponent<ZNetView>();
        m_monsterAI = GetComponent<MonsterAI>();
    }

    private void Update()
    {
        if (m_nview == null || !m_nview.IsOwner() || !m_character.IsTamed()) return;
        UpdateSavedFollowTarget();
        UpdateSummon();
    }

    public void UpdateSummon()
    {
        if (m_unSummonDistance <= 0f || !m_monsterAI) return;
        GameObject follow = m_monsterAI.GetFollowTarget();
        if (!follow || Vector3.Distance(follow.transform.position, transform.position) > m_unSummonDistance) UnSummon();
    }

    public void UnSummon()
    {
        m_unSummonEffect.Create(transform.position, transform.rotation);
        ZNetScene.instance.Destroy(gameObject);
    }

    public void UpdateSavedFollowTarget()
    {
        if (!m_monsterAI || m_monsterAI.GetFollowTarget()) return;
        string follow = m_nview.GetZDO().GetString(ZDOVars.s_follow);
        if (string.IsNullOrEmpty(follow)) return;
        Player player = Player.GetAllPlayers().FirstOrDefault(p => p.GetPlayerName() == follow);
        if (player) m_monsterAI.SetFollowTarget(player.gameObject);
    }

    public bool Interact(Humanoid user, bool hold, bool alt)
    {
        if (hold || !m_character.IsTamed() || !m_monsterAI || user is not Player player) return false;
        bool follow = m_monsterAI.GetFollowTarget() != user.gameObject;
        m_monsterAI.SetFollowTarget(follow ? user.gameObject : null);
        m_nview.GetZDO().Set(ZDOVars.s_follow, follow ? player.GetPlayerName() : string.Empty);
        user.Message(MessageHud.MessageType.Center, GetHoverName() + (follow ? " $hud_tamefollow" : " $hud_tamestay"));
        return true;
    }

    /// <summary>A tamed creature eats food given to it, and heals.</summary>
    public bool UseItem(Humanoid user, ItemDrop.ItemData item)
    {
        if (item.m_shared.m_itemType != ItemDrop.ItemData.ItemType.Consumable || !m_character.IsTamed()) return false;
        user.GetInventory().RemoveItem(item, 1);
        m_character.Heal(m_character.GetMaxHealth() * 0.25f);
        return true;
    }

    public string GetHoverText()
    {
        string text = GetHoverName() + " ( $hud_tame )";
        if (m_monsterAI && m_monsterAI.GetFollowTarget()) text += "\nFollows " + m_monsterAI.GetFollowTarget().GetComponent<Character>()?.GetHoverName();
        return Localization.instance.Localize(text + "\n[<color=yellow><b>$KEY_Use</b></color>] $hud_follow");
    }

    public string GetHoverName() => m_character.GetHoverName();
}

public class CharacterTimedDestruction : MonoBehaviour
{
    public float m_timeoutMin = 1f;
    public float m_timeoutMax = 1f;
    public bool m_triggerOnAwake;

    private void Awake()
    {
        if (m_triggerOnAwake) Trigger();
    }

    public void Trigger() => Invoke(nameof(DestroyNow), Random.Range(m_timeoutMin, m_timeoutMax));

    private void DestroyNow()
    {
        ZNetView nview = GetComponent<ZNetView>();
        if (nview && nview.IsOwner()) ZNetScene.instance.Destroy(gameObject);
    }
}

public class ZSyncAnimation : MonoBehaviour
{
    private readonly Dictionary<string, bool> m_bools = new();

    /// <summary>
    /// The value is only kept in a dictionary; Valheim's ZSyncAnimation sets the Animator parameter
    /// and syncs it to the other clients.
    /// </summary>
    public void SetBool(string name, bool value) => m_bools[name] = value;
}

public class CharacterAnimEvent : MonoBehaviour
{
}

public class VisEquipment : MonoBehaviour
{
}

public interface IProjectile
{
    void Setup(Character owner, Vector3 velocity, float hitNoise, HitData hitData, ItemDrop.ItemData item, ItemDrop.ItemData ammo);
}

public class Projectile : MonoBehaviour, IProjectile
{
    public float m_ttl = 2f;
    [NonSerialized] public Character m_owner;
    [NonSerialized] public Vector3 m_vel;

    /// <summary>
    /// Only owner and velocity are kept, and the projectile has no collision, so it damages
    /// nothing; Valheim's Projectile uses the hit data to damage what it strikes.
    /// </summary>
    public void Setup(Character owner, Vector3 velocity, float hitNoise, HitData hitData, ItemDrop.ItemData item, ItemDrop.ItemData ammo)
    {
        m_owner = owner;
        m_vel = velocity;
        Object.Destroy(gameObject, m_ttl);
    }

    private void Update() => transform.position += m_vel * Time.deltaTime;
}

public class Aoe : MonoBehaviour, IProjectile
{
    public float m_ttl = 1f;
    [NonSerialized] public Character m_owner;

    /// <summary>
    /// The hit data is dropped and the object simply expires after m_ttl, unlike Valheim's Aoe,
    /// which damages characters in its area.
    /// </summary>
    public void Setup(Character owner, Vector3 velocity, float hitNoise, HitData hitData, ItemDrop.ItemData item, ItemDrop.ItemData ammo)
    {
        m_owner = owner;
        Object.Destroy(gameObject, m_ttl);
    }
}

public enum PlayerStatType
{
    Deaths,
    Builds,
    Crafts,
    SkeletonSummons
}

/// <summary>Spawns creatures where its projectile lands: Setup starts Spawn.</summary>
public class SpawnAbility : MonoBehaviour, IProjectile
{
    public enum TargetType
    {
        ClosestEnemy,
        RandomEnemy,
        Caster,
        Position,
        RandomPathfindingPoint
    }

    public GameObject[] m_spawnPrefab = Array.Empty<GameObject>();
    public bool m_spawnOnAwake;
    public int m_minToSpawn = 1;
    public int m_maxToSpawn = 1;
    public float m_initialSpawnDelay;
    public float m_spawnDelay;
    public float m_preSpawnDelay;
    public bool m_commandOnSpawn;
    public bool m_wakeUpAnimation;
    public Skills.SkillType m_copySkill;
    public float m_copySkillToRandomFactor;
    public bool m_passiveAggressive;
    public TargetType m_targetType = TargetType.Position;
    public Pathfinding.AgentType m_targetWhenPathfindingType = Pathfinding.AgentType.Humanoid;
    public float m_maxTargetRange = 40f;
    public bool m_spawnAtTarget = true;
    public bool m_circleSpawn;
    public float m_spawnRadius = 1f;
    public bool m_snapToTerrain = true;
    public int m_getSolidHeightMargin = 1000;
    public float m_spawnGroundOffset;
    public bool m_randomYRotation;
    public bool m_randomDirection;
    public float m_randomAngleMin;
    public float m_randomAngleMax;
    public float m_projectileVelocity = 10f;
    public float m_projectileVelocityMax;
    public float m_projectileAccuracy;
    public GameObject m_aoePrefab;
    public EffectList m_preSpawnEffects = new();
    public EffectList m_spawnEffects = new();
    [NonSerialized] public Character m_owner;
    [NonSerialized] public ItemDrop.ItemData m_weapon;

    private void Awake()
    {
        if (m_spawnOnAwake) StartCoroutine(Spawn());
    }

    public void Setup(Character owner, Vector3 velocity, float hitNoise, HitData hitData, ItemDrop.ItemData item, ItemDrop.ItemData ammo)
    {
        m_owner = owner;
        m_weapon = item;
        StartCoroutine(Spawn());
    }

    /// <summary>
    /// The target, direction, projectile and copy-skill fields are not read, so creatures appear
    /// around this object; Valheim's SpawnAbility chooses where to spawn from m_targetType and
    /// those settings.
    /// </summary>
    public IEnumerator Spawn()
    {
        if (m_initialSpawnDelay > 0f) yield return new WaitForSeconds(m_initialSpawnDelay);
        int count = Random.Range(m_minToSpawn, m_maxToSpawn);
        for (int i = 0; i < count && m_spawnPrefab.Length > 0; i++)
        {
            Vector2 circle = Random.insideUnitCircle * m_spawnRadius;
            Vector3 point = transform.position + new Vector3(circle.x, 0f, circle.y);
            if (m_snapToTerrain && ZoneSystem.instance) ZoneSystem.instance.GetSolidHeight(point, out point.y, m_getSolidHeightMargin);
            m_preSpawnEffects.Create(point, Quaternion.identity);
            GameObject go = Object.Instantiate(m_spawnPrefab[Random.Range(0, m_spawnPrefab.Length)], point, Quaternion.identity);
            if (m_owner && go.GetComponent<Character>() is { } character && m_owner.IsPlayer()) character.SetTamed(true);
            m_spawnEffects.Create(point, Quaternion.identity);
            if (m_spawnDelay > 0f) yield return new WaitForSeconds(m_spawnDelay);
        }

        if (!m_spawnOnAwake) Object.Destroy(gameObject);
    }
}

/// <summary>One attack with a weapon: Start checks the costs, the next Update pays them and fires the projectile.</summary>
[Serializable]
public class Attack
{
    public GameObject m_attackProjectile;
    public float m_attackEitr;
    public float m_attackHealth;
    public float m_attackHealthPercentage;
    public float m_projectileVel = 10f;
    public float m_attackDuration = 0.5f;
    [NonSerialized] public Humanoid m_character;
    [NonSerialized] public ItemDrop.ItemData m_weapon;
    [NonSerialized] public float m_time;
    [NonSerialized] public bool m_triggered;

    public Attack Clone() => (Attack)MemberwiseClone();

    /// <summary>
    /// Only eitr and health are checked, and the animation and combo arguments are ignored;
    /// Valheim's Attack also checks stamina and uses them to start and chain attack animations.
    /// </summary>
    public bool Start(Humanoid character, Rigidbody body, ZSyncAnimation zanim, CharacterAnimEvent animEvent, VisEquipment visEquipment,
        ItemDrop.ItemData weapon, Attack previousAttack, float timeSinceLastAttack, float attackDrawPercentage)
    {
        m_character = character;
        m_weapon = weapon;
        m_time = 0f;
        m_triggered = false;
        float eitr = GetAttackEitr();
        if (eitr > 0f && !character.HaveEitr(eitr))
        {
            if (character.IsPlayer() && Hud.instance) Hud.instance.EitrBarEmptyFlash();
            character.Message(MessageHud.MessageType.Center, "$msg_noeitr");
            return false;
        }

        float health = GetAttackHealth();
        if (health > 0f && !character.HaveHealth(health + 0.1f))
        {
            if (character.IsPlayer() && Hud.instance) Hud.instance.FlashHealthBar();
            return false;
        }

        return true;
    }

    public float GetAttackEitr() => m_attackEitr;

    public float GetAttackHealth() => m_attackHealth + m_character.GetMaxHealth() * m_attackHealthPercentage / 100f;

    /// <summary>
    /// The attack fires on the first Update here; in Valheim, OnAttackTrigger runs at the attack
    /// animation's trigger event.
    /// </summary>
    public void Update(float dt)
    {
        m_time += dt;
        if (!m_triggered)
        {
            m_triggered = true;
            OnAttackTrigger();
        }
    }

    public bool IsDone() => m_triggered && m_time >= m_attackDuration;

    private void OnAttackTrigger()
    {
        float eitr = GetAttackEitr();
        if (eitr > 0f) m_character.UseEitr(eitr);
        float health = GetAttackHealth();
        if (health > 0f) m_character.UseHealth(health);
        if (!m_attackProjectile) return;
        Transform t = m_character.transform;
        GameObject projectile = Object.Instantiate(m_attackProjectile, t.position + t.forward * 1.5f + Vector3.up, t.rotation);
        projectile.GetComponent<IProjectile>()?.Setup(m_character, t.forward * m_projectileVel, -1f, new HitData(), m_weapon, null);
    }
}
