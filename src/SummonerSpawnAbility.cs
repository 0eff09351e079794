/*
 * Replaces the game's SpawnAbility spawn coroutine with a summoner version for abilities that were
 * marked during setup and that resolve to a list of summon prefabs. ShouldBlockSetup checks Blood
 * Magic against the lowest configured gate and refuses the cast when the skill is too low.
 * TryMarkFromSetup flags the ability, and TryBuildSpawnOverride later turns a flagged ability into
 * a context snapshot that SpawnOverride runs. Each spawn picks a prefab allowed at the owner's
 * Blood Magic level, then applies lifetime, level, AI, projectile and AoE settings that mirror the
 * ability's fields. The mark and the per-ability context are cleared when the coroutine ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HarmonyLib;

namespace Vikings_Summoner;
    internal static class SummonerSpawnAbility
    {
        /// <summary>
        /// Non-player owners such as creatures get no message, because only Player has a HUD
        /// message channel.
        /// </summary>
        private static void ShowInvalidProgressionMessage(Character owner)
        {
            if (owner is not Player player)
                return;

            player.Message(MessageHud.MessageType.Center, "Invalid summon progression config.");
        }
        /// <summary>
        /// Returns true when the setup should be refused. A null owner, an ability without summon
        /// prefabs, or an owner without Skills is never blocked. An unusable gate config always
        /// blocks. For example, Blood Magic 14.7 against a lowest gate of 20 blocks, and the
        /// message shows 14 and 20.
        /// </summary>
        internal static bool ShouldBlockSetup(SpawnAbility sa, Character owner)
        {
            if (owner == null) return false;
            if (!SummonerSpawnAbilityScope.TryGetSummonPrefabs(sa, out List<GameObject> summonPrefabs)) return false;
            float blockingGateBloodMagic = ResolveRequiredBloodMagic(summonPrefabs);
            if (blockingGateBloodMagic < 0f)
            {
                ShowInvalidProgressionMessage(owner);
                return true;
            }
            Skills skills = owner.GetSkills();
            if (skills == null) return false;
            float currentBloodMagic = skills.GetSkillLevel(Skills.SkillType.BloodMagic);
            if (currentBloodMagic >= blockingGateBloodMagic) return false;
            ShowBloodMagicGateMessage(owner, currentBloodMagic, blockingGateBloodMagic);
            return true;
        }
        /// <summary>
        /// Unmarks first, so a mark left over from an earlier setup does not survive when the
        /// ability no longer resolves to summon prefabs.
        /// </summary>
        internal static bool TryMarkFromSetup(SpawnAbility sa)
        {
            SummonerSpawnAbilityScope.Unmark(sa);
            if (!SummonerSpawnAbilityScope.TryGetSummonPrefabs(sa, out _)) return false;
            SummonerSpawnAbilityScope.Mark(sa);
            return true;
        }
        /// <summary>
        /// Returning true makes the Harmony prefix skip the original Spawn. An unmarked ability
        /// returns false and runs vanilla.
        /// </summary>
        internal static bool TryBuildSpawnOverride(SpawnAbility sa, ref IEnumerator result)
        {
            if (!SummonerSpawnAbilityScope.IsMarked(sa)) return false;
            if (!SummonerSpawnAbilityScope.TryGetSummonPrefabs(sa, out List<GameObject> summonPrefabs))
            {
                SummonerSpawnAbilityScope.Unmark(sa);
                SummonerSpawnAbilityContext.Clear(sa);
                result = AbortSpawn();
                return true;
            }
            result = SpawnOverride(BuildContext(sa, summonPrefabs));
            return true;
        }

        /// <summary>
        /// Takes the Blood Magic level once, when the coroutine is built, so every spawn in the
        /// batch uses the same value. A missing or destroyed owner, or missing Skills, counts as
        /// level 0.
        /// </summary>
        private static SpawnContext BuildContext(SpawnAbility sa, List<GameObject> prefabs)
        {
            Character owner = SummonerSpawnAbilityContext.GetOwner(sa);
            ItemDrop.ItemData weapon = SummonerSpawnAbilityContext.GetWeapon(sa);
            Skills skills = owner ? owner.GetSkills() : null;
            float bloodMagic = skills != null ? skills.GetSkillLevel(Skills.SkillType.BloodMagic) : 0f;
            return new SpawnContext(sa, owner, weapon, skills, bloodMagic, prefabs);
        }

        /// <summary>
        /// Immutable snapshot of everything one override run needs, passed by value through the
        /// spawn helpers.
        /// </summary>
        private readonly struct SpawnContext
        {
            internal readonly SpawnAbility Ability;
            internal readonly Character Owner;
            internal readonly ItemDrop.ItemData Weapon;
            internal readonly Skills Skills;
            internal readonly float BloodMagic;
            internal readonly List<GameObject> Prefabs;

            internal SpawnContext(SpawnAbility ability, Character owner, ItemDrop.ItemData weapon, Skills skills, float bloodMagic, List<GameObject> prefabs)
            {
                Ability = ability;
                Owner = owner;
                Weapon = weapon;
                Skills = skills;
                BloodMagic = bloodMagic;
                Prefabs = prefabs;
            }
        }

        /// <summary>
        /// A candidate that passed progression resolution, kept with its clean prefab name and the
        /// level and instance limit it resolved to.
        /// </summary>
        private readonly struct ValidSummonPrefab
        {
            internal readonly GameObject Prefab;
            internal readonly string Name;
            internal readonly SummonerProgressionResult Progression;

            internal ValidSummonPrefab(GameObject prefab, string name, SummonerProgressionResult progression)
            {
                Prefab = prefab;
                Name = name;
                Progression = progression;
            }
        }

        /// <summary>
        /// Returns the lowest gate among all prefabs. For gates 20, 10 and 35 it returns 10. It
        /// returns -1 when the list is empty or when any prefab has no name or no configured gate,
        /// so a single bad entry invalidates the whole list.
        /// </summary>
        private static float ResolveRequiredBloodMagic(List<GameObject> prefabs)
        {
            int minGate = int.MaxValue;
            bool hasGate = false;
            for (int i = 0; i < prefabs.Count; i++)
            {
                string name = Utils.GetPrefabName(prefabs[i].name);
                if (string.IsNullOrEmpty(name)) return -1f;
                if (!SummonerProgression.TryGetGateFromConfig(name, out int gate)) return -1f;
                if (!hasGate || gate < minGate)
                {
                    minGate = gate;
                    hasGate = true;
                }
            }
            return hasGate ? minGate : -1f;
        }

        /// <summary>
        /// Both values are floored before display. The localized template must contain the {0}
        /// placeholder for the current level and {1} for the required level.
        /// </summary>
        private static void ShowBloodMagicGateMessage(Character owner, float have, float required)
        {
            if (owner is not Player player) return;
            int haveInt = Mathf.FloorToInt(have);
            int requiredInt = Mathf.FloorToInt(required);
            string haveColored = string.Format("<color=red><b>{0}</b></color>", haveInt);
            string requiredColored = string.Format("<color=red><b>{0}</b></color>", requiredInt);
            string msgTemplate = Localization.instance.Localize("$vs_bm_gate_msg");
            string msg = string.Format(msgTemplate, haveColored, requiredColored);
            player.Message(MessageHud.MessageType.Center, msg);
        }

        /// <summary>
        /// Used when no prefab qualifies during a spawn. It shows the gate message built from the
        /// snapshot level, or the invalid-config message if the gates cannot be resolved.
        /// </summary>
        private static void ShowBloodMagicGateMessageIfPossible(SpawnContext ctx)
        {
            if (ctx.Owner == null) return;
            float blockingGateBloodMagic = ResolveRequiredBloodMagic(ctx.Prefabs);
            if (blockingGateBloodMagic < 0f)
            {
                ShowInvalidProgressionMessage(ctx.Owner);
                return;
            }
            ShowBloodMagicGateMessage(ctx.Owner, ctx.BloodMagic, blockingGateBloodMagic);
        }

        private static IEnumerator AbortSpawn()
        {
            yield break;
        }

        /// <summary>
        /// The finally block runs when the iterator completes, throws or is disposed, so the mark
        /// and the context are cleared even if spawning stops early.
        /// </summary>
        private static IEnumerator SpawnOverride(SpawnContext ctx)
        {
            try
            {
                SpawnAbility sa = ctx.Ability;
                if (sa.m_initialSpawnDelay > 0f)
                    yield return new WaitForSeconds(sa.m_initialSpawnDelay);

                // The spawn count is rolled once per cast, and each spawn then runs to completion,
                // including its delays, before the next one starts.
                int toSpawn = Random.Range(sa.m_minToSpawn, sa.m_maxToSpawn);
                for (int i = 0; i < toSpawn; i++)
                {
                    IEnumerator step = SpawnOne(ctx, i, toSpawn);
                    while (step.MoveNext()) yield return step.Current;
                }

                // Destroys the ability object only after every spawn has finished. Abilities set
                // to spawn on awake are left alive.
                DestroySpawnAbilityObjectIfNeeded(sa);
            }
            finally
            {
                SummonerSpawnAbilityScope.Unmark(ctx.Ability);
                SummonerSpawnAbilityContext.Clear(ctx.Ability);
            }
        }

        /// <summary>
        /// A spawn that finds no position, has no eligible prefab, or fails to instantiate is
        /// skipped silently, apart from the gate message, and the loop moves on to the next index.
        /// </summary>
        private static IEnumerator SpawnOne(SpawnContext ctx, int index, int spawnCount)
        {
            SpawnAbility sa = ctx.Ability;

            if (!TryResolveSpawnPoint(ctx, index, spawnCount, out Vector3 targetPosition, out Vector3 spawnPoint))
                yield break;

            if (!TrySelectSummonPrefab(ctx.Prefabs, ctx.BloodMagic, out GameObject prefab, out string summonPrefab, out SummonerProgressionResult progression))
            {
                ShowBloodMagicGateMessageIfPossible(ctx);
                yield break;
            }

            // The instance cap from progression is raised by any extra-summon bonus before it is
            // stored, both on the character's progression and in SummonerState.
            int finalMaxInstances = SummonerSummonExtra.ApplyExtraMaxSummons(ctx.Owner, progression.MaxInstances);
            float finalLifetime = SummonerLifetimeUpgradeTotem
                .GetFinalLifetimeSeconds(summonPrefab, ctx.Owner, ctx.Weapon);

            sa.m_preSpawnEffects.Create(spawnPoint, Quaternion.identity, null, 1f);

            if (sa.m_preSpawnDelay > 0f)
                yield return new WaitForSeconds(sa.m_preSpawnDelay);

            GameObject go = SpawnSummonInstance(prefab, spawnPoint);
            if (!go)
                yield break;

            ApplyLifetime(go, finalLifetime);
            ApplyRandomYRotation(sa, go);
            SetupSpawnedProjectile(sa, ctx.Owner, go, targetPosition);
            ApplyCopiedSkillFactor(sa, ctx.Skills, go);
            ApplyProgression(go, new SummonerProgressionResult(progression.SummonLevel, finalMaxInstances));
            SummonerState.Begin(go, ctx.Owner, summonPrefab, finalMaxInstances);
            RegisterPlayerSummonStat(sa, ctx.Owner);
            ApplyWakeupAnimation(sa, go);
            ApplyAiState(sa, go);
            SetupAoe(sa, go.GetComponent<Character>(), spawnPoint);

            sa.m_spawnEffects.Create(spawnPoint, Quaternion.identity, null, 1f);

            if (sa.m_spawnDelay > 0f)
                yield return new WaitForSeconds(sa.m_spawnDelay);
        }

        /// <summary>
        /// Both out values start at the ability's position so they are assigned on every return
        /// path.
        /// </summary>
        private static bool TryResolveSpawnPoint(SpawnContext ctx, int index, int spawnCount, out Vector3 targetPosition, out Vector3 spawnPoint)
        {
            SpawnAbility sa = ctx.Ability;
            targetPosition = sa.transform.position;
            spawnPoint = targetPosition;

            if (!TryResolveTargetPosition(ctx, index, spawnCount, out targetPosition))
                return false;

            return TryResolveFinalSpawnPoint(sa, targetPosition, index, spawnCount, out spawnPoint);
        }

        /// <summary>
        /// RandomPathfindingPoint gets up to 5 attempts. If the last one also fails, it falls back
        /// to the ability's own position and still succeeds. Every other target type gets one
        /// attempt, and a failure skips the spawn.
        /// </summary>
        private static bool TryResolveTargetPosition(SpawnContext ctx, int index, int spawnCount, out Vector3 targetPosition)
        {
            SpawnAbility sa = ctx.Ability;
            targetPosition = sa.transform.position;
            bool found = false;
            int attempts = sa.m_targetType == SpawnAbility.TargetType.RandomPathfindingPoint ? 5 : 1;
            for (int attempt = 0; attempt < attempts; attempt++)
            {
                if (FindTarget(sa, ctx.Owner, out targetPosition, index, spawnCount))
                {
                    found = true;
                    break;
                }

                if (sa.m_targetType == SpawnAbility.TargetType.RandomPathfindingPoint && attempt == attempts - 1)
                {
                    targetPosition = sa.transform.position;
                    found = true;
                }
            }

            return found;
        }

        /// <summary>
        /// Pathfinding targets are already ground points on a path, so they are used unchanged.
        /// Other target types are offset inside spawnRadius, either evenly around a circle or at
        /// random.
        /// </summary>
        private static bool TryResolveFinalSpawnPoint(SpawnAbility sa, Vector3 targetPosition, int index, int spawnCount, out Vector3 spawnPoint)
        {
            spawnPoint = targetPosition;
            if (sa.m_targetType == SpawnAbility.TargetType.RandomPathfindingPoint)
                return true;

            Vector3 origin = sa.m_spawnAtTarget ? targetPosition : sa.transform.position;
            Vector2 circle = sa.m_circleSpawn
                ? GetCirclePoint(index, spawnCount) * sa.m_spawnRadius
                : Random.insideUnitCircle * sa.m_spawnRadius;
            spawnPoint = origin + new Vector3(circle.x, 0f, circle.y);

            if (sa.m_snapToTerrain)
            {
                // Snapping needs the zone system. Without it the spawn is rejected rather than
                // placed at an unsnapped height.
                if (ZoneSystem.instance == null) return false;
                ZoneSystem.instance.GetSolidHeight(spawnPoint, out float solidHeight, sa.m_getSolidHeightMargin);
                spawnPoint.y = solidHeight;
            }

            spawnPoint.y += sa.m_spawnGroundOffset;
            // Rejects points more than 100 units above or below the origin. For example, origin y
            // 30 and solid height 150 give a difference of 120, so the spawn is skipped.
            if (Mathf.Abs(spawnPoint.y - origin.y) > 100f) return false;
            return true;
        }

        /// <summary>
        /// Drops null prefabs, prefabs with empty names, and prefabs whose progression does not
        /// resolve at this Blood Magic level, then picks uniformly among the rest. Unity's integer
        /// Random.Range excludes its upper bound, so the index stays within the list.
        /// </summary>
        private static bool TrySelectSummonPrefab(List<GameObject> summonPrefabs, float bloodMagic, out GameObject prefab, out string summonPrefab, out SummonerProgressionResult progression)
        {
            prefab = null;
            summonPrefab = string.Empty;
            progression = default;

            if (summonPrefabs.Count == 0) return false;

            List<ValidSummonPrefab> validPrefabs = new List<ValidSummonPrefab>();
            for (int i = 0; i < summonPrefabs.Count; i++)
            {
                GameObject candidatePrefab = summonPrefabs[i];
                if (!candidatePrefab) continue;

                string candidateSummonPrefab = Utils.GetPrefabName(candidatePrefab.name);
                if (string.IsNullOrEmpty(candidateSummonPrefab)) continue;
                if (!SummonerProgression.TryResolve(candidateSummonPrefab, bloodMagic, out SummonerProgressionResult candidateProgression)) continue;

                validPrefabs.Add(new ValidSummonPrefab(candidatePrefab, candidateSummonPrefab, candidateProgression));
            }

            if (validPrefabs.Count == 0) return false;

            ValidSummonPrefab selected = validPrefabs[Random.Range(0, validPrefabs.Count)];
            prefab = selected.Prefab;
            summonPrefab = selected.Name;
            progression = selected.Progression;
            return true;
        }

        /// <summary>
        /// The random yaw here is always applied. ApplyRandomYRotation may add a second random turn
        /// on top of it.
        /// </summary>
        private static GameObject SpawnSummonInstance(GameObject prefab, Vector3 spawnPoint)
        {
            Quaternion spawnRotation = Quaternion.Euler(0f, Random.value * 360f, 0f);
            return Object.Instantiate(prefab, spawnPoint, spawnRotation);
        }

        private static void ApplyLifetime(GameObject go, float finalLifetime)
        {
            SummonerLifetime.Apply(go, finalLifetime);
        }

        /// <summary>
        /// The int overload of Random.Range is used, so the extra turn is a whole number of degrees
        /// from -180 to 179.
        /// </summary>
        private static void ApplyRandomYRotation(SpawnAbility sa, GameObject go)
        {
            if (sa.m_randomYRotation)
                go.transform.Rotate(Vector3.up, Random.Range(-180, 180));
        }

        /// <summary>
        /// Projectiles are only launched when there is an owner to credit, since SetupProjectile
        /// reads the owner's look direction.
        /// </summary>
        private static void SetupSpawnedProjectile(SpawnAbility sa, Character owner, GameObject go, Vector3 targetPosition)
        {
            if (go.GetComponent<Projectile>() is not { } projectile || owner == null)
                return;

            SetupProjectile(sa, owner, projectile, targetPosition);
        }

        /// <summary>
        /// Stores 1 + skill level × factor in the spawned object's ZDO. For example, level 40 with
        /// factor 0.01 stores 1.4. Nothing is written if the ability copies no skill or has a
        /// non-positive factor.
        /// </summary>
        private static void ApplyCopiedSkillFactor(SpawnAbility sa, Skills skills, GameObject go)
        {
            if (skills == null) return;
            if (go.GetComponent<ZNetView>() is not { } nview || !nview.IsValid()) return;
            if (nview.GetZDO() is not { } zdo) return;
            if (sa.m_copySkill == Skills.SkillType.None || sa.m_copySkillToRandomFactor <= 0f) return;

            zdo.Set(ZDOVars.s_randomSkillFactor,
                1f + skills.GetSkillLevel(sa.m_copySkill) * sa.m_copySkillToRandomFactor);
        }

        /// <summary>
        /// Only the level is applied to the character here. The instance cap is handed to
        /// SummonerState separately.
        /// </summary>
        private static void ApplyProgression(GameObject go, SummonerProgressionResult progression)
        {
            if (go.GetComponent<Character>() is { } summonedCharacter)
                summonedCharacter.SetLevel(progression.SummonLevel);
        }

        /// <summary>
        /// Counts the summon in the player statistics only for the local player's own casts, and
        /// only when the ability commands its spawns.
        /// </summary>
        private static void RegisterPlayerSummonStat(SpawnAbility sa, Character owner)
        {
            if (sa.m_commandOnSpawn && owner == Player.m_localPlayer)
                Game.instance.IncrementPlayerStat(PlayerStatType.SkeletonSummons);
        }

        private static void ApplyWakeupAnimation(SpawnAbility sa, GameObject go)
        {
            if (!sa.m_wakeUpAnimation)
                return;

            if (go.GetComponent<ZSyncAnimation>() is { } anim)
                anim.SetBool("wakeup", true);
        }

        /// <summary>
        /// This can only switch passive-aggressive on. A prefab that already has it set keeps it
        /// set.
        /// </summary>
        private static void ApplyAiState(SpawnAbility sa, GameObject go)
        {
            if (go.GetComponent<BaseAI>() is not { } ai)
                return;

            if (sa.m_passiveAggressive)
                ai.m_passiveAggresive = true;
        }

        private static void DestroySpawnAbilityObjectIfNeeded(SpawnAbility sa)
        {
            if (!sa.m_spawnOnAwake)
                Object.Destroy(sa.gameObject);
        }

        /// <summary>
        /// The Unity boolean check skips abilities that are null or already destroyed.
        /// </summary>
        internal static void DestroySpawnAbilityObject(SpawnAbility sa)
        {
            if (sa)
                Object.Destroy(sa.gameObject);
        }

        /// <summary>
        /// Direction fallbacks, in order: the vector toward the target, then the owner's look
        /// direction, then the projectile's forward. Each fallback is used when the previous vector
        /// is near zero, so Normalize always has something to work on.
        /// </summary>
        private static void SetupProjectile(SpawnAbility sa, Character owner, Projectile projectile, Vector3 targetPoint)
        {
            Vector3 shootDirection = sa.m_randomDirection
                ? GetRandomConeDirection(sa)
                : targetPoint - projectile.transform.position;

            if (shootDirection.sqrMagnitude <= 0.0001f)
                shootDirection = owner.GetLookDir();

            if (shootDirection.sqrMagnitude <= 0.0001f)
                shootDirection = projectile.transform.forward;

            shootDirection.Normalize();

            // The cross product with up is zero when shooting straight up or down. In that case
            // right is used so the pitch jitter still has an axis.
            Vector3 perpendicular = Vector3.Cross(shootDirection, Vector3.up);
            if (perpendicular.sqrMagnitude <= 0.0001f)
                perpendicular = Vector3.right;

            // Applies a random pitch around the perpendicular axis, then a random yaw around up.
            // Each is within ±m_projectileAccuracy degrees, because AngleAxis takes degrees.
            Vector3 accuracyDirection =
                Quaternion.AngleAxis(Random.Range(-sa.m_projectileAccuracy, sa.m_projectileAccuracy), Vector3.up)
                * (Quaternion.AngleAxis(Random.Range(-sa.m_projectileAccuracy, sa.m_projectileAccuracy),
                    perpendicular.normalized) * shootDirection);

            // The speed is rolled between the minimum and maximum only when a positive maximum is
            // set. Otherwise the fixed velocity is used.
            float velocity = sa.m_projectileVelocityMax > 0f
                ? Random.Range(sa.m_projectileVelocity, sa.m_projectileVelocityMax)
                : sa.m_projectileVelocity;

            projectile.Setup(owner, accuracyDirection * velocity, -1f, null, null, null);
        }

        /// <summary>
        /// The yaw is a whole number of degrees from 0 to 359. The pitch goes into Mathf.Sin and
        /// Mathf.Cos, which take radians, and it is measured from vertical, so a pitch of 0 gives
        /// straight up.
        /// </summary>
        private static Vector3 GetRandomConeDirection(SpawnAbility sa)
        {
            float yaw = Random.Range(0, 360);
            float pitch = Random.Range(sa.m_randomAngleMin, sa.m_randomAngleMax);

            return Quaternion.AngleAxis(yaw, Vector3.up)
                   * new Vector3(Mathf.Sin(pitch), Mathf.Cos(pitch), 0f);
        }

        /// <summary>
        /// Receives the spawned summon's Character as the owner. The AoE is placed at the spawn
        /// point and is skipped when the spawned object has no Character.
        /// </summary>
        private static void SetupAoe(SpawnAbility sa, Character owner, Vector3 targetPoint)
        {
            if (sa.m_aoePrefab == null || owner == null)
                return;

            GameObject aoeObj = Object.Instantiate(sa.m_aoePrefab, targetPoint, Quaternion.identity);
            var aoe = aoeObj.GetComponent<Aoe>();
            // The AoE object stays in the world even when it lacks an Aoe component. It is just
            // not set up.
            if (aoe == null)
                return;

            aoe.Setup(owner, Vector3.zero, -1f, null, null, null);
        }

        /// <summary>
        /// Target types without a case here return false, which makes TryResolveTargetPosition skip
        /// the spawn.
        /// </summary>
        private static bool FindTarget(SpawnAbility sa, Character owner, out Vector3 point, int i, int spawnCount)
        {
            point = Vector3.zero;

            switch (sa.m_targetType)
            {
                case SpawnAbility.TargetType.ClosestEnemy:
                    if (owner == null) return false;
                    var closest = BaseAI.FindClosestEnemy(owner, sa.transform.position, sa.m_maxTargetRange);
                    if (!closest) return false;
                    point = closest.transform.position;
                    return true;

                case SpawnAbility.TargetType.RandomEnemy:
                    if (owner == null) return false;
                    var random = BaseAI.FindRandomEnemy(owner, sa.transform.position, sa.m_maxTargetRange);
                    if (!random) return false;
                    point = random.transform.position;
                    return true;

                case SpawnAbility.TargetType.Caster:
                    if (owner == null) return false;
                    point = owner.transform.position;
                    return true;

                case SpawnAbility.TargetType.Position:
                    point = sa.transform.position;
                    return true;

                case SpawnAbility.TargetType.RandomPathfindingPoint:
                    if (owner == null) return false;
                    if (ZoneSystem.instance == null || Pathfinding.instance == null) return false;

                    var resultPath = new List<Vector3>();
                    // Picks a random direction and a distance between half the radius and the full
                    // radius. The point starts 2 units up so GetSolidHeight can find the ground
                    // beneath it.
                    var randomDirection =
                        Random.insideUnitCircle.normalized * Random.Range(sa.m_spawnRadius / 2, sa.m_spawnRadius);

                    point = sa.transform.position + new Vector3(randomDirection.x, 2f, randomDirection.y);
                    ZoneSystem.instance.GetSolidHeight(point, out var h, 2);
                    point.y = h;

                    var found = Pathfinding.instance.GetPath(
                        owner.transform.position,
                        point,
                        resultPath,
                        sa.m_targetWhenPathfindingType,
                        true,
                        false,
                        true);

                    if (!found) return false;
                    if (resultPath.Count == 0) return false;

                    // Uses the last node of the path the pathfinder found, rather than the raw
                    // random point, so the spawn lands somewhere reachable from the owner.
                    point = resultPath[resultPath.Count - 1];
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Spreads the spawn indexes evenly around a unit circle. With 4 spawns, index 0 gives (0,
        /// 1) and index 1 gives (1, 0). This is only called while index &lt; spawnCount, so
        /// spawnCount is never zero here.
        /// </summary>
        private static Vector2 GetCirclePoint(int i, int spawnCount)
        {
            var f = (double)i / spawnCount;
            return new Vector2(
                Mathf.Sin((float)(f * System.Math.PI * 2.0)),
                Mathf.Cos((float)(f * System.Math.PI * 2.0)));
        }
    }
