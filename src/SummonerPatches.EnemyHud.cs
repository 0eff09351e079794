/*
 * Postfix on EnemyHud.UpdateHuds, given the lowest Harmony priority, that reworks the alert
 * markers on summon health bars. For each HUD whose character has a summoner marker, the alerted
 * icon is always hidden. The aware icon is shown, with a combat sprite, only while the summon's AI
 * has a living enemy target or a static target. The sprite is loaded from the mod's assets once
 * and reused.
 */
using System.Linq;
using System.Reflection.Emit;
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;
using UnityEngine.UI;

namespace Vikings_Summoner
{
    [HarmonyPatch(typeof(EnemyHud), nameof(EnemyHud.UpdateHuds))]
    [HarmonyPriority(Priority.Last)]
    internal static class EnemyHud_UpdateHuds_SummonIcons_Patch
    {
        private const string CombatSpriteName = "ico_summon_combat";

        private static Sprite _combatSprite;

        private static void Postfix(EnemyHud __instance)
        {
            if (__instance == null)
                return;

            var huds = __instance.m_huds;
            if (huds == null || huds.Count == 0)
                return;

            // Skips the per-HUD loop entirely while no summon marker is active.
            if (SummonerMarker.Active.Count == 0)
                return;

            EnsureSprites();

            foreach (var kvp in huds)
                UpdateSummonHud(kvp.Value);
        }

        private static void UpdateSummonHud(EnemyHud.HudData hudData)
        {
            if (hudData == null)
                return;

            var character = hudData.m_character;
            if (character == null)
                return;

            if (!SummonerMarker.TryGet(character, out var marker))
                return;

            var alertedRect = hudData.m_alerted;
            var awareRect = hudData.m_aware;
            if (alertedRect == null || awareRect == null)
                return;

            // Summons never show the alerted icon; the aware slot is reused to show combat state.
            SetVisible(alertedRect, false);

            if (!HasRealCombatTarget(character, marker.AI))
            {
                SetVisible(awareRect, false);
                return;
            }

            ApplySprite(awareRect, _combatSprite);
            // If the combat sprite could not be loaded, the aware icon stays hidden rather than
            // showing its default image.
            SetVisible(awareRect, _combatSprite != null);
        }

        private static bool HasRealCombatTarget(Character character, MonsterAI monsterAI)
        {
            if (monsterAI == null)
                return false;

            var target = monsterAI.m_targetCreature;
            if (target != null && !target.IsDead() && BaseAI.IsEnemy(character, target))
                return true;

            var staticTarget = monsterAI.m_targetStatic;
            if (staticTarget != null)
                return true;

            return false;
        }

        private static void EnsureSprites()
        {
            // While the lookup returns null, it is retried on every frame.
            if (_combatSprite is null)
                _combatSprite = SummonerAssetLoader.GetSprite(CombatSpriteName);
        }

        private static void ApplySprite(RectTransform rect, Sprite sprite)
        {
            if (sprite == null)
                return;

            var image = rect.GetComponent<Image>();
            // Falls back to a child Image, including inactive ones, when the rect itself has none.
            if (image == null)
                image = rect.GetComponentInChildren<Image>(true);
            if (image == null)
                return;

            if (image.sprite != sprite)
                image.sprite = sprite;
        }

        private static void SetVisible(RectTransform rect, bool visible)
        {
            // The object is toggled only when its state differs, so unchanged HUDs cost no
            // SetActive call each frame.
            if (rect.gameObject.activeSelf != visible)
                rect.gameObject.SetActive(visible);
        }
    }
}
