/*
 * Drives a summon through its timed life against the game clock and checks its health, its expiry
 * and the cleanup around it. Each test casts through GameWorld, then moves time relative to the
 * decay start that the summon's ZDO stores as ticks. Full health is held first, then health falls
 * and the ZDO is removed with unspawn effects. The clock must survive a save and reload, and a
 * sweep must remove summons whose objects are no longer loaded unless they are already flagged as
 * being removed.
 */
using Xunit;

namespace Vikings_Summoner.Tests;

public class LifetimeTests
{
    /// <summary>
    /// Seconds since the stored decay start, read from ZNet time; a gap of 395,000,000 ticks gives
    /// 39.5 s.
    /// </summary>
    private static float Elapsed(ZDO zdo) =>
        (float)((ZNet.instance.GetTime().Ticks - zdo.GetLong("vs_decayStartTicks")) / (double)TimeSpan.TicksPerSecond);

    /// <summary>
    /// Advances by the gap between the target and the current elapsed time, so each call aims at an
    /// absolute age and not a cumulative step.
    /// </summary>
    private static void AdvanceTo(ZDO zdo, float seconds) => GameWorld.Advance(seconds - Elapsed(zdo));

    [Fact]
    public void SummonKeepsFullHealthThenDecaysAndExpires()
    {
        using var world = new GameWorld();
        world.Cast();
        Character summon = GameWorld.Summon!;
        ZDO zdo = summon.m_nview.GetZDO();
        // The -1 default tells an absent key apart from a stored 0.
        Assert.Equal(0, zdo.GetInt("CL&LC effect", -1));

        // With a 50 s life, 39.5 s must still read full health, while 45 s must read about half of
        // max.
        AdvanceTo(zdo, 39.5f);
        Assert.Equal(62.5f, summon.GetHealth());
        AdvanceTo(zdo, 45f);
        Assert.InRange(summon.GetHealth() / summon.GetMaxHealth(), 0.45f, 0.56f);
        // Just past the 50 s life the ZDO must be gone and both unspawn effects printed.
        AdvanceTo(zdo, 50.2f);
        Assert.Empty(GameWorld.SummonZdos);
        Assert.True(world.Printed("effect vfx_unspawn_rd_armor"));
        Assert.True(world.Printed("effect sfx_unspawn_rd_armor"));
    }

    [Fact]
    public void DecayShareFollowsTheFullHealthSetting()
    {
        using var world = new GameWorld();
        // At 50 on a 50 s life, the check at 37.5 s (three quarters through) expects roughly half
        // health.
        world.Set("01 - General", "Summon Decay Health", 50f);
        world.Cast();
        Character summon = GameWorld.Summon!;

        AdvanceTo(summon.m_nview.GetZDO(), 37.5f);
        Assert.InRange(summon.GetHealth() / summon.GetMaxHealth(), 0.48f, 0.52f);
    }

    [Fact]
    public void TotemQualityAddsExtraLifetime()
    {
        using var world = new GameWorld();
        world.Cast(quality: 3);
        ZDO zdo = GameWorld.Summon!.m_nview.GetZDO();

        // Quality 3 gives 70 s, which is the 50 s base plus 10 s for each of the two levels above
        // 1.
        Assert.Equal(70f, zdo.GetFloat("vs_decayLifetimeSec"));
        AdvanceTo(zdo, 69f);
        Assert.Single(GameWorld.SummonZdos);
        AdvanceTo(zdo, 70.2f);
        Assert.Empty(GameWorld.SummonZdos);
    }

    [Fact]
    public void ClockRunsOnThroughSaveAndLoadAndTheSweepRemovesUnloadedSummons()
    {
        using var world = new GameWorld();
        world.Cast();
        ZDO zdo = GameWorld.Summon!.m_nview.GetZDO();
        AdvanceTo(zdo, 20f);

        // Returning to the menu and re-entering stands in for save and load; elapsed time after
        // reload must still be near 20 s.
        GameHost.StartMenu();
        GameHost.EnterWorld();
        GameWorld.Advance(0.2f);
        ZDO loaded = Assert.Single(GameWorld.SummonZdos);
        Assert.InRange(Elapsed(loaded), 20f, 21f);
        Assert.NotNull(GameWorld.Summon);

        // Walking 500 units away unloads the summon's object, but its ZDO stays until the sweep
        // removes it by 61 s.
        world.Run("walk 500 0");
        GameWorld.Advance(1f);
        Assert.Null(GameWorld.Summon);
        AdvanceTo(loaded, 61f);
        Assert.Empty(GameWorld.SummonZdos);
    }

    [Fact]
    public void SweepLeavesSummonsAlreadyBeingRemoved()
    {
        using var world = new GameWorld();
        world.Cast();
        ZDO zdo = GameWorld.Summon!.m_nview.GetZDO();
        world.Run("walk 500 0");
        GameWorld.Advance(1f);
        // The flag is set after unloading, so even past 71 s the sweep must keep the ZDO and print
        // no unspawn.
        zdo.Set("vs_summon_removing", true);

        AdvanceTo(zdo, 71f);
        Assert.Single(GameWorld.SummonZdos);
        Assert.False(world.Printed("unspawn"));
    }
}
