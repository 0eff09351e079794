/*
 * Takes over interaction with tamed creatures that carry a SummonerMarker, and sets up their idle
 * sounds. When SummonerMarker.TryGet fails, the three Tameable prefixes return true and the game's
 * own code runs. Otherwise they skip it: Interact goes to the marker's SummonerInteract, every
 * item use is refused, and the hover text is replaced. SummonerVoice.Setup must fill its rule
 * table from SummonSpec.All before creatures wake, because the BaseAI.Awake postfix reads that
 * table to swap an idle sound prefab for an English or Brazilian Portuguese variant chosen by
 * config.
 */
using BepInEx;
using BepInEx.Bootstrap;
using HarmonyLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Vikings_Summoner
{
        [HarmonyPatch(typeof(Tameable), nameof(Tameable.Interact))]
        internal static class Tameable_Interact_Summon_Patch
        {
            private static bool Prefix(Tameable __instance, Humanoid user, bool hold, bool alt, ref bool __result)
            {
                if (!SummonerMarker.TryGet(__instance, out SummonerMarker marker)) return true;

                SummonerInteract interaction = marker.Interaction;
                // A marker without an interaction component reports a failed interact but still
                // skips the original, so the creature never gets the game's normal taming
                // interaction.
                if (!interaction)
                {
                    __result = false;
                    return false;
                }

                __result = interaction.Interact(user, hold, alt);
                return false;
            }
        }

        [HarmonyPatch(typeof(Tameable), nameof(Tameable.UseItem))]
        internal static class Tameable_UseItem_Summon_Patch
        {
            private static bool Prefix(Tameable __instance, Humanoid user, ItemDrop.ItemData item, ref bool __result)
            {
                if (!SummonerMarker.TryGet(__instance, out _)) return true;

                // Marked creatures refuse every item: false reports the item as unused, and
                // returning false keeps the game's own item handling from running.
                __result = false;
                return false;
            }
        }

        [HarmonyPatch(typeof(Tameable), nameof(Tameable.GetHoverText))]
        internal static class Tameable_GetHoverText_Summon_Patch
        {
            private static bool Prefix(Tameable __instance, ref string __result)
            {
                if (!SummonerMarker.TryGet(__instance, out SummonerMarker marker)) return true;

                __result = marker.GetInteractionHoverText();
                return false;
            }
        }

        internal static class SummonerVoice
        {
            /// <summary>
            /// Links one mob prefab to the idle sound prefab to look for in its effect list and to
            /// the two localized prefabs that can replace it.
            /// </summary>
            internal readonly struct IdleVoiceRule
            {
                public readonly string MobPrefabName;
                public readonly string OriginalPrefabName;
                public readonly string EnglishPrefabName;
                public readonly string PortugueseBrazilianPrefabName;

                public IdleVoiceRule(string mobPrefabName, string originalPrefabName, string englishPrefabName, string portugueseBrazilianPrefabName)
                {
                    MobPrefabName = mobPrefabName;
                    OriginalPrefabName = originalPrefabName;
                    EnglishPrefabName = englishPrefabName;
                    PortugueseBrazilianPrefabName = portugueseBrazilianPrefabName;
                }
            }

            /// <summary>
            /// Keyed by mob prefab name with ordinal comparison, so names must match exactly,
            /// including case.
            /// </summary>
            internal static readonly Dictionary<string, IdleVoiceRule> IdleVoiceRulesByMob = new Dictionary<string, IdleVoiceRule>(StringComparer.Ordinal);
            private const string IdleMethodName = nameof(BaseAI.DoIdleSound);

            internal static void Setup()
            {
                // Clearing first lets Setup run again without the duplicate check in
                // AddIfPortal-style adds keeping stale rules from an earlier call.
                IdleVoiceRulesByMob.Clear();

                foreach (SummonSpec spec in SummonSpec.All)
                {
                    AddIdleVoiceRule(spec.Prefab, spec.IdleVoiceOriginal, spec.IdleVoiceEnglish,
                        spec.IdleVoicePortugueseBrazilian);
                }
            }

            internal static string ResolveIdleVoicePrefabName(in IdleVoiceRule rule)
            {
                // Any mode other than English, not only a Portuguese setting, selects the
                // Brazilian Portuguese prefab.
                return Vikings_SummonerPlugin.CE_IdleSfxLanguageMode.Value == VS_SfxLanguageMode.English
                    ? rule.EnglishPrefabName
                    : rule.PortugueseBrazilianPrefabName;
            }

            internal static bool TryGetMobPrefabName(BaseAI ai, out string mobPrefabName)
            {
                // The out value is an empty string whenever the AI is missing, so callers must
                // check the return value before using it.
                mobPrefabName = string.Empty;
                if (!ai) return false;
                return SummonerLookup.TryGetPrefabNameFromZdo(ai, out mobPrefabName);
            }

            internal static bool Rebind(BaseAI ai, float interval, float chance)
            {
                if (!ai) return false;

                // Clamping keeps the timer usable. An interval of 0 becomes 0.01 seconds, so
                // InvokeRepeating never gets a zero or negative period. A chance of 1.5 becomes 1
                // and -0.2 becomes 0.
                float safeInterval = Mathf.Max(0.01f, interval);
                float safeChance = Mathf.Clamp01(chance);

                ai.m_idleSoundInterval = safeInterval;
                ai.m_idleSoundChance = safeChance;

                // Unity's InvokeRepeating adds a new schedule on each call, so the old one is
                // cancelled first; otherwise rebinding twice would run idle sounds at double rate.
                ai.CancelInvoke(IdleMethodName);
                ai.InvokeRepeating(IdleMethodName, safeInterval, safeInterval);
                return true;
            }

            private static void AddIdleVoiceRule(string mobPrefabName, string originalPrefabName,
                string englishPrefabName, string portugueseBrazilianPrefabName)
            {
                // A rule is stored only when all four names are non-blank. The first spec listed
                // for a mob wins, and later duplicates are ignored without notice.
                if (string.IsNullOrWhiteSpace(mobPrefabName)) return;
                if (string.IsNullOrWhiteSpace(originalPrefabName)) return;
                if (string.IsNullOrWhiteSpace(englishPrefabName)) return;
                if (string.IsNullOrWhiteSpace(portugueseBrazilianPrefabName)) return;
                if (IdleVoiceRulesByMob.ContainsKey(mobPrefabName)) return;

                IdleVoiceRulesByMob.Add(mobPrefabName,
                    new IdleVoiceRule(mobPrefabName, originalPrefabName, englishPrefabName,
                        portugueseBrazilianPrefabName));
            }
        }

        [HarmonyPatch(typeof(BaseAI), nameof(BaseAI.Awake))]
        internal static class BaseAI_Awake_IdleVoice_Patch
        {
            private static void Postfix(BaseAI __instance)
            {
                if (!__instance) return;
                if (!__instance.TryGetComponent(out SummonerMarker _))
                    return;

                // Timing is rebound for every marked creature before the override check, so the
                // interval and chance settings apply even when sound replacement is turned off.
                SummonerVoice.Rebind(__instance, Vikings_SummonerPlugin.CE_IdleSfxSoundInterval.Value,
                    Vikings_SummonerPlugin.CE_IdleSfxSoundChance.Value);

                if (!Vikings_SummonerPlugin.CE_IdleSfxOverrideEnabled.Value) return;
                if (!SummonerVoice.TryGetMobPrefabName(__instance, out string mobPrefabName)) return;
                if (!SummonerVoice.IdleVoiceRulesByMob.TryGetValue(mobPrefabName, out SummonerVoice.IdleVoiceRule rule))
                    return;

                string targetVoicePrefabName = SummonerVoice.ResolveIdleVoicePrefabName(in rule);
                if (!SummonerLookup.TryGetPrefabByName(targetVoicePrefabName, out GameObject replacementPrefab)) return;

                EffectList idleSound = __instance.m_idleSound;
                EffectList.EffectData[] effects = idleSound.m_effectPrefabs;
                // Creatures with no idle effects have nothing to replace.
                if (effects == null || effects.Length == 0) return;

                bool changed = false;
                EffectList.EffectData[] updatedEffects = new EffectList.EffectData[effects.Length];
                for (int i = 0; i < effects.Length; i++)
                {
                    EffectList.EffectData effect = effects[i];
                    GameObject effectPrefab = effect.m_prefab;
                    if (effectPrefab)
                    {
                        string effectName = effectPrefab.name ?? string.Empty;
                        // Only entries whose prefab name exactly equals the rule's original name
                        // are swapped. For example, with three effects and one match, one entry
                        // changes and the other two are kept as they were.
                        if (string.Equals(effectName, rule.OriginalPrefabName, StringComparison.Ordinal))
                        {
                            effect.m_prefab = replacementPrefab;
                            changed = true;
                        }
                    }

                    updatedEffects[i] = effect;
                }

                // The effect list is reassigned only when at least one entry matched.
                if (!changed) return;

                idleSound.m_effectPrefabs = updatedEffects;
            }
        }
}
