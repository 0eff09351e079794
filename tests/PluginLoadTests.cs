/*
 * Loads the plugin through the BepInEx chainloader without entering a world and checks the config
 * file that Awake writes: its sections, the number of summon sections, default values and the sync
 * tags on descriptions.
 */
using BepInEx.Bootstrap;
using Xunit;

namespace Vikings_Summoner.Tests;

public class PluginLoadTests
{
    [Fact]
    public void ChainloaderLoadsThePluginAndAwakeWritesTheConfig()
    {
        using var world = new GameWorld(enter: false);

        Assert.NotNull(Chainloader.PluginInfos["caldebex.Vikings_Summoner"].Instance);
        string cfg = GameWorld.ConfigText;
        foreach (string section in new[] { "01 - General", "Grimoire Summoning I", "Grimoire Summoning II", "Grimoire Summoning III" })
            Assert.Contains($"[{section}]", cfg);
        // Exactly 11 lines start a section header beginning with "[Summon ".
        Assert.Equal(11, cfg.Split('\n').Count(l => l.StartsWith("[Summon ")));
        // Text from the Meadows Skeleton header onward, so the next two checks search that section
        // and those after it.
        string meadows = cfg.Substring(cfg.IndexOf("[Summon Meadows Skeleton]"));
        // The trailing newline makes the match exact, so a value such as 500 would not pass.
        Assert.Contains("Life Time = 50\n", meadows);
        Assert.Contains("Summon Progression = 10-19:1:2;20-29:2:2;30-39:3:2;40-100:3:3\n", meadows);
        Assert.Contains("Lifetime of a summon in seconds. [Synced with Server]", cfg);
        Assert.Contains("Grimoires can still be equipped without it. Requires restart. [Not Synced with Server]\n", cfg);
    }
}
