using System;
using System.Reflection.Emit;
using HarmonyLib;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Vikings_Summoner
{
    // For summons, we want follow-owner behaviour: ground summons stop near, flyers can stop above.
    [HarmonyPatch(typeof(MonsterAI), nameof(MonsterAI.UpdateAI))]
    internal static class MonsterAI_UpdateAI_OwnerFollow_Patch
    {
        // Tuned anchors so ground + flying summons hover around owner instead of under fast-moving flyers.
        internal static float GroundStopDistance = 6f;
        /// <summary>
        /// Example: with a 2.5 anchor lift and 1.5 tolerance, a flyer rests 1 to 4 units above the
        /// owner's feet, within 10 horizontally.
        /// </summary>
        internal static float FlyingStopDistanceHorizontal = 10f;
        internal static float FlyingFollowHeightOffset = 2.5f;
        internal static float FlyingVerticalTolerance = 1.5f;
        internal static float FlyingVerticalDeadzone = 0.75f;

        private const float MinMoveSqrMagnitude = 0.0001f;

        // Runs after vanilla AI. If the summon has no real target,
        // we override the move vector to simple follow-owner.
        private static void Postfix(MonsterAI __instance, float dt, bool __result)
        {
            // A false result means vanilla UpdateAI bailed out this frame, so the move vector is
            // left alone.
            if (!__result)
                return;

            if (!SummonerMarker.TryGet(__instance, out var marker))
                return;

            var nview = marker.NView;
            // Only the ZDO owner steers the summon, so peers never issue conflicting moves.
            if (nview == null || !nview.IsValid() || !nview.IsOwner())
                return;

            var owner = marker.ResolveOwnerPlayer();
            if (owner == null)
                return;

            var creature = marker.Creature;
            if (creature == null)
                return;

            var target = __instance.GetTargetCreature();
            var staticTarget = __instance.GetStaticTarget();
            // A dead or non-hostile creature target does not count, so follow takes over. Any
            // static target counts.
            bool hasRealTarget = staticTarget != null || (target != null && !target.IsDead() && __instance.IsEnemy(target));
            if (hasRealTarget)
                return;

            var ownerPos = owner.transform.position;
            var summonPos = __instance.transform.position;

            if (!creature.m_flying)
            {
                MoveGround(__instance, ownerPos, summonPos);
            }
            else
            {
                MoveFlying(__instance, ownerPos, summonPos);
            }
        }

        private static void MoveGround(MonsterAI ai, Vector3 ownerPos, Vector3 summonPos)
        {
            Vector3 delta = new Vector3(ownerPos.x - summonPos.x, 0f, ownerPos.z - summonPos.z);
            float dist = delta.magnitude;

            // Keep ground summons near owner and stop close instead of hovering far behind.
            if (dist < GroundStopDistance)
            {
                ai.StopMoving();
                return;
            }

            // Avoid normalizing a near-zero vector (ground summons can jitter at tiny offsets).
            if (delta.sqrMagnitude <= MinMoveSqrMagnitude)
            {
                ai.StopMoving();
                return;
            }

            // Ground summons only move horizontally, so target the owner's ground plane.
            ai.MoveTowards(delta.normalized, true);
        }

        private static void MoveFlying(MonsterAI ai, Vector3 ownerPos, Vector3 summonPos)
        {
            // Raise the anchor a little so flyers orbit above the owner instead of chasing at foot level.
            Vector3 anchor = ownerPos + (Vector3.up * FlyingFollowHeightOffset);
            Vector3 to = anchor - summonPos;

            Vector3 horiz = new Vector3(to.x, 0f, to.z);
            float horizDist = horiz.magnitude;
            float absHeightDelta = Mathf.Abs(to.y);

            bool inHorizStop = horizDist < FlyingStopDistanceHorizontal;
            bool inVertStop = absHeightDelta <= FlyingVerticalTolerance;

            if (inHorizStop && inVertStop)
            {
                ai.StopMoving();
                return;
            }

            // Deadzone avoids vertical jitter when close to the anchor height.
            if (absHeightDelta <= FlyingVerticalDeadzone)
                to.y = 0f;

            // Same near-zero guard for flyers to keep movement input valid.
            if (to.sqrMagnitude <= MinMoveSqrMagnitude)
            {
                ai.StopMoving();
                return;
            }

            // Flying summons can move in 3D to chase the anchor directly.
            ai.MoveTowards(to.normalized, true);
        }
    }
}
