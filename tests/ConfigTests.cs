/*
 * Checks that editing the plug-in's config file on disk is picked up by its file watcher on a
 * server. Changes take effect for the next cast and tooltip, and a write inside the quiet period
 * pushes the reload back. A client does not reload. The ServerSync registration marks every
 * setting but Tome Slot as synced under the lock entry. Each edit is undone and pumped again so
 * later tests find the file as they expect.
 */
using ServerSync;
using Xunit;

namespace Vikings_Summoner.Tests;

public class ConfigTests
{
    /// <summary>
    /// The path points at the same file that GameWorld.ConfigText reads, inside the folder shared
    /// by every test in the process.
    /// </summary>
    private static string CfgPath => Path.Combine(GameWorld.Folder, "BepInEx", "config", "caldebex.Vikings_Summoner.cfg");

    /// <summary>Edits a line of the meadows skeleton's section, as a user would.</summary>
    private static void Edit(string from, string to)
    {
        string text = GameWorld.ConfigText;
        // The search starts at the meadows skeleton's section header, so a key of the same name in
        // an earlier section is not changed; if the text is missing, IndexOf gives -1 and
        // Substring throws.
        int at = text.IndexOf(from, text.IndexOf("[Summon Meadows Skeleton]"), StringComparison.Ordinal);
        File.WriteAllText(CfgPath, text.Substring(0, at) + to + text.Substring(at + from.Length));
    }

    private static GameWorld Quiet()
    {
        var world = new GameWorld();
        // One second of real time lets startup writes and reloads settle, and clearing the lines
        // keeps them from counting as a reload in the test.
        GameWorld.Pump(1.0);
        world.Lines.Clear();
        return world;
    }

    [Fact]
    public void EditedConfigIsReloadedAndActsAtOnce()
    {
        using GameWorld world = Quiet();
        Edit("Summon Health = 50\n", "Summon Health = 100\n");
        Edit("Life Time = 50\n", "Life Time = 77\n");
        GameWorld.Pump(1.5);

        Assert.True(world.Printed("Configuration reloaded."));
        world.Cast();
        // Summon Health 100 at level 2 gives 100 × 1.25 = 125.
        Assert.Equal(125f, GameWorld.Summon!.GetMaxHealth());
        world.Run("tooltip RD_totem_inv_meadows");
        Assert.True(world.Printed("that lasts 77 s"));
        Edit("Summon Health = 100\n", "Summon Health = 50\n");
        Edit("Life Time = 77\n", "Life Time = 50\n");
        // The values are written back and pumped so the next test starts from Summon Health 50 and
        // Life Time 50.
        GameWorld.Pump(1.5);
    }

    [Fact]
    public void EverySettingButTheTomeSlotIsSyncedUnderTheLock()
    {
        using var world = new GameWorld(enter: false);
        ConfigSync sync = ConfigSync.configSyncs.Single(s => s.Name == "caldebex.Vikings_Summoner");

        Assert.Equal(("Vikings_Summoner", "1.5.4", true), (sync.DisplayName, sync.CurrentVersion, sync.ModRequired));
        Assert.Equal("Lock Configuration", sync.LockingEntry!.BaseConfig.Definition.Key);
        Assert.Equal(new[] { "Tome Slot" }, sync.Entries.Where(e => !e.SynchronizedConfig).Select(e => e.BaseConfig.Definition.Key));
        // 8 + 9 + 77 = 94 synced entries are expected.
        Assert.Equal(8 + 3 * 3 + 11 * 7, sync.Entries.Count(e => e.SynchronizedConfig));
    }

    [Fact]
    public void ClientDoesNotReload()
    {
        using GameWorld world = Quiet();
        // With the host acting as a client, the watcher must not reload the edited file.
        Session.Host.IsServer = false;
        try
        {
            Edit("Summon Health = 50\n", "Summon Health = 100\n");
            GameWorld.Pump(1.5);
        }
        finally
        {
            Session.Host.IsServer = true;
            Edit("Summon Health = 100\n", "Summon Health = 50\n");
        }

        Assert.False(world.Printed("Configuration reloaded."));
        // After the assert, the host is a server again and reloads the restored file before the
        // next test.
        GameWorld.Pump(1.5);
    }

    [Fact]
    public void SecondWriteWithinTheQuietPeriodDelaysTheReload()
    {
        using GameWorld world = Quiet();
        // The first write is followed by a second one 0.5 s later; after 1 s in total there is
        // still no reload, so the quiet period restarted at the second write.
        Edit("Summon Health = 50\n", "Summon Health = 60\n");
        GameWorld.Pump(0.5);
        Edit("Summon Health = 60\n", "Summon Health = 50\n");
        GameWorld.Pump(0.5);
        Assert.False(world.Printed("Configuration reloaded."));

        GameWorld.Pump(1.0);
        // A further second passes and exactly one reload appears, covering both writes.
        Assert.Equal(1, world.Count("Configuration reloaded."));
    }
}
