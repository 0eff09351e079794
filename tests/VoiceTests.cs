/*
 * Checks the summons' idle voice: which sound prefab is chosen by the override switch, the
 * language setting and the summon type, and how the interval and chance settings are applied and
 * clamped. A helper builds a world with interval 2 s and chance 1 so the rhythm can be counted.
 */
using Xunit;

namespace Vikings_Summoner.Tests;

public class VoiceTests
{
    /// <summary>
    /// Returns a world the caller must dispose; the language setting is reached through a static on
    /// the plugin type and parsed into its enum.
    /// </summary>
    private static GameWorld Voiced(bool overrideOn, string language = "English")
    {
        var world = new GameWorld();
        world.Set("01 - General", "Voice Override", overrideOn);
        var setting = (BepInEx.Configuration.ConfigEntryBase)GameWorld.PluginStatic("Vikings_SummonerPlugin", "CE_IdleSfxLanguageMode");
        world.Set(setting, Enum.Parse(setting.SettingType, language));
        world.Set("01 - General", "Voice Sound Interval", 2f);
        world.Set("01 - General", "Voice Sound Chance", 1f);
        return world;
    }

    [Fact]
    public void SummonSpeaksItsEnglishVoiceAtTheConfiguredRhythm()
    {
        using GameWorld world = Voiced(true);
        world.Cast("RD_totem_inv_bforest");
        // Cast output is cleared so only voice lines from the next 4.1 s are counted.
        world.Lines.Clear();
        GameWorld.Advance(4.1f);

        // 4.1 s at a 2 s interval with chance 1 gives two plays; the trailing space stops longer
        // prefab names from matching.
        Assert.Equal(2, world.Count("effect sfx_skeleton_bforest_idle_rd_armor_en "));
        // No other sound effect may play in that window.
        Assert.Equal(2, world.Lines.Count(l => l.StartsWith("effect sfx_")));
    }

    [Theory]
    [InlineData(false, "English", "RD_totem_inv_bforest", "sfx_skeleton_bforest_idle_rd_armor")]
    [InlineData(true, "Portuguese_Brazilian", "RD_totem_inv_bforest", "sfx_skeleton_bforest_idle_rd_armor_ptbr")]
    [InlineData(true, "English", "RD_totem_inv_meadows", "sfx_skeleton_idle_rd_armor")]
    public void VoicePrefabFollowsOverrideLanguageAndRules(bool overrideOn, string language, string totem, string voice)
    {
        using GameWorld world = Voiced(overrideOn, language);
        world.Cast(totem, bloodMagic: 30);

        Assert.Equal(voice, Assert.Single(GameWorld.Summon!.GetComponent<BaseAI>().m_idleSound.m_effectPrefabs).m_prefab.name);
    }

    [Fact]
    public void IntervalAndChanceAreClamped()
    {
        using var world = new GameWorld();
        world.Set("01 - General", "Voice Sound Interval", 0f);
        world.Set("01 - General", "Voice Sound Chance", 5f);
        world.Cast();
        BaseAI ai = GameWorld.Summon!.GetComponent<BaseAI>();
        // Interval 0 is raised to 0.01 and chance 5 is lowered to 1.
        Assert.Equal((0.01f, 1f), (ai.m_idleSoundInterval, ai.m_idleSoundChance));

        world.Set("01 - General", "Voice Sound Chance", -1f);
        world.Cast();
        // The second summon, cast after the change, gets chance -1 clamped to 0.
        Assert.Equal(0f, GameWorld.Summons[1].GetComponent<BaseAI>().m_idleSoundChance);
    }
}
