/*
 * Checks that the sound prefabs loaded from the "rd_armor" asset bundle send their AudioSource
 * output to the game's own SFX mixer group. This holds even for a copy instantiated while no
 * AudioMan existed, and no rerouting happens when the game runs in batch mode. The helpers find
 * the SFX group through the current AudioMan instance, so they must run after an AudioMan exists.
 */
using UnityEngine.Audio;
using Xunit;

namespace Vikings_Summoner.Tests;

public class AudioTests
{
    private static AudioMixerGroup Group(GameObject go) => go.GetComponent<AudioSource>().outputAudioMixerGroup;

    private static GameObject Sound(string name) =>
        AssetBundle.GetAllLoadedAssetBundles().Single(b => b.name == "rd_armor").LoadAsset<GameObject>(name);

    /// <summary>
    /// Single throws unless exactly one mixer group matches "SFX", so a missing or duplicated group
    /// fails the test here.
    /// </summary>
    private static AudioMixerGroup GameSfx => AudioMan.instance.m_masterMixer.FindMatchingGroups("SFX").Single();

    /// <summary>
    /// Destroying and re-adding AudioMan makes its startup run again, so whatever routing it does
    /// on waking is repeated under the current conditions.
    /// </summary>
    private static void RestartAudioMan()
    {
        Object.DestroyImmediate(AudioMan.instance.gameObject);
        new GameObject("_AudioMan").AddComponent<AudioMan>();
    }

    [Fact]
    public void BundleSoundsPlayThroughTheGamesSfxGroup()
    {
        using var world = new GameWorld(enter: false);

        foreach (string sound in new[] { "sfx_unspawn_rd_armor", "sfx_skeleton_bforest_idle_rd_armor_en", "sfx_charred_mage_idle_rd_armor_ptbr" })
            Assert.Same(GameSfx, Group(Sound(sound)));
    }

    [Fact]
    public void InstanceMadeBeforeAudioManWokeIsRoutedToo()
    {
        using var world = new GameWorld(enter: false);
        Object.DestroyImmediate(AudioMan.instance.gameObject);
        // The copy is made while no AudioMan exists, so routing can only reach it when the new
        // AudioMan wakes afterwards.
        GameObject instance = Object.Instantiate(Sound("sfx_unspawn_rd_armor"));
        new GameObject("_AudioMan").AddComponent<AudioMan>();

        Assert.Same(GameSfx, Group(instance));
        Object.Destroy(instance);
    }

    [Fact]
    public void HeadlessGameRoutesNothing()
    {
        using var world = new GameWorld(enter: false);
        AudioMixerGroup before = Group(Sound("sfx_unspawn_rd_armor"));
        // Batch mode is set before the restart so the new AudioMan's startup sees it.
        Application.isBatchMode = true;
        try
        {
            RestartAudioMan();
            Assert.Same(before, Group(Sound("sfx_unspawn_rd_armor")));
        }
        finally
        {
            // Clearing batch mode and restarting again leaves a normally routed AudioMan for the
            // tests that follow.
            Application.isBatchMode = false;
            RestartAudioMan();
        }
    }
}
