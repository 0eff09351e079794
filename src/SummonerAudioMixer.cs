/*
 * Moves the sound of this mod's bundled prefabs onto the game's SFX mixer group. Initialize loads
 * the "rd_armor" bundle once and calls Route. Route takes the SFX group from AudioMan's master
 * mixer and reassigns every audio source found in the bundle prefabs. It also reassigns any loaded
 * source that still outputs to one of those prefabs' own mixers. Route runs again from a postfix
 * on AudioMan.Awake, so a bundle loaded before the audio manager exists gets routed once it does.
 */
using System;
using System.Collections.Generic;
using BepInEx;
using HarmonyLib;
using ItemManager;
using UnityEngine;
using UnityEngine.Audio;

namespace Vikings_Summoner;

public static class SummonerAudioMixer
{
    /// <summary>
    /// Set only once, by Initialize; a non-null value makes later Initialize calls return early.
    /// </summary>
    private static AssetBundle? _bundle;
    /// <summary>
    /// The master mixer last routed to, so repeated calls against the same mixer do nothing.
    /// </summary>
    private static AudioMixer? _appliedMixer;

    public static void Initialize(BaseUnityPlugin plugin)
    {
        if (plugin == null || Application.isBatchMode || _bundle != null) return;

        AssetBundle? bundle = PrefabManager.RegisterAssetBundle("rd_armor", "assets");
        if (bundle == null) return;

        _bundle = bundle;
        Route();
    }

    private static void Route()
    {
        AudioMixer? mixer = AudioMan.instance != null
            ? AudioMan.instance.m_masterMixer
            : null;

        // With no bundle, no audio manager yet, or a mixer already handled, Route leaves the
        // sources untouched; the Awake postfix retries later.
        if (_bundle == null || mixer == null || mixer == _appliedMixer) return;

        AudioMixerGroup? sfx = FindSfx(mixer);
        if (sfx == null) return;

        HashSet<AudioSource> sources = new();
        HashSet<AudioMixer> bundleMixers = new();

        foreach (GameObject? entry in _bundle.LoadAllAssets<GameObject>())
        {
            if (entry == null) continue;

            foreach (AudioSource? source in entry.GetComponentsInChildren<AudioSource>(true))
            {
                if (source == null) continue;
                sources.Add(source);

                AudioMixerGroup? group = source.outputAudioMixerGroup;
                if (group != null && group.audioMixer != null)
                    bundleMixers.Add(group.audioMixer);
            }
        }

        foreach (AudioSource? source in Resources.FindObjectsOfTypeAll<AudioSource>())
        {
            if (source == null) continue;

            AudioMixerGroup? group = source.outputAudioMixerGroup;
            // Picks up live instances and copies whose output goes to a bundle mixer; sources
            // already on the master mixer are left alone.
            if (group != null && group.audioMixer != mixer && bundleMixers.Contains(group.audioMixer))
                sources.Add(source);
        }

        foreach (AudioSource? source in sources)
        {
            if (source != null) source.outputAudioMixerGroup = sfx;
        }

        // Recorded only after a full pass, so a missing SFX group leaves this unset and the next
        // call tries again.
        _appliedMixer = mixer;
    }

    private static AudioMixerGroup? FindSfx(AudioMixer mixer)
    {
        // Takes the first group named SFX, ignoring case, among those matched under the empty
        // path; null if none is found.
        foreach (AudioMixerGroup? group in mixer.FindMatchingGroups(string.Empty))
        {
            if (group != null && string.Equals(group.name, "SFX", StringComparison.OrdinalIgnoreCase))
                return group;
        }

        return null;
    }

    [HarmonyPatch(typeof(AudioMan), "Awake")]
    private static class AudioManAwakePatch
    {
        /// <summary>
        /// Runs after each AudioMan.Awake, so a newly created master mixer gets routed too; skipped
        /// in batch mode, like Initialize.
        /// </summary>
        private static void Postfix()
        {
            if (!Application.isBatchMode) Route();
        }
    }
}
