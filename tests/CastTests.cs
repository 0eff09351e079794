/*
 * Checks casting from a totem. At Blood Magic 20 the meadows totem makes a level 2 tamed skeleton
 * that follows the player. It carries owner and lifetime data on its ZDO and costs 5 health and 5
 * eitr. Too little Blood Magic, a malformed progression setting or too little health each block
 * the cast before any cost is paid.
 */
using Xunit;

namespace Vikings_Summoner.Tests;

public class CastTests
{
    [Fact]
    public void TotemCastMakesAnOwnedTamedSummon()
    {
        using var world = new GameWorld();
        world.Cast();

        Character summon = Assert.Single(GameWorld.Summons);
        Assert.Equal("RD_inv_skeleton_meadows", Utils.GetPrefabName(summon.gameObject));
        Assert.Equal(2, summon.GetLevel());
        // With Summon Health 50 at level 2 the result is 62.5, a factor of 1.25; ConfigTests sees
        // the same factor turn 100 into 125.
        Assert.Equal(62.5f, summon.GetMaxHealth());
        Assert.Equal(62.5f, summon.GetHealth());
        ZDO zdo = summon.m_nview.GetZDO();
        Assert.Equal("Steam_1000", zdo.GetString("VS_OwnerSteamID"));
        Assert.Equal(GameWorld.Player.GetPlayerID(), zdo.GetLong("VS_OwnerID"));
        Assert.Equal(50f, zdo.GetFloat("vs_decayLifetimeSec"));
        Assert.Same(GameWorld.Player.gameObject, summon.GetComponent<MonsterAI>().GetFollowTarget());
        // Components are matched by type name because the plug-in's types are only reachable at
        // run time.
        foreach (string part in new[] { "SummonerMarker", "SummonerState", "SummonerInteract", "SummonerDeathCleanup", "SummonerVfxProfile", "SummonerLifetime" })
            Assert.Contains(summon.GetComponents<Component>(), c => c.GetType().Name == part);
        // Both pools start at 100, so 95 means the cast charged 5 of each.
        Assert.Equal(95f, GameWorld.Player.GetHealth());
        Assert.Equal(95f, GameWorld.Player.GetEitr());
    }

    [Fact]
    public void BloodMagicBelowTheFirstBandBlocksTheCast()
    {
        using var world = new GameWorld();
        world.Cast(bloodMagic: 5);

        Assert.Empty(GameWorld.Summons);
        Assert.True(world.Printed("attack refused"));
        Assert.True(world.Printed("Your Blood Magic <color=red><b>5</b></color> is too low to summon this creature: it needs <color=red><b>10</b></color>"));
        // Eitr stays at 100 because the refusal comes before any cost is taken.
        Assert.Equal(100f, GameWorld.Player.GetEitr());
    }

    [Fact]
    public void UnparsableProgressionBlocksTheCast()
    {
        using var world = new GameWorld();
        // The middle field "one" is not a number, so the progression string cannot be parsed even
        // though Blood Magic 50 would otherwise pass.
        world.Set("Summon Meadows Skeleton", "Summon Progression", "10-19:one:2");
        world.Cast(bloodMagic: 50);

        Assert.Empty(GameWorld.Summons);
        Assert.True(world.Printed("message: Invalid summon progression config."));
    }

    [Fact]
    public void NotEnoughHealthBlocksTheCastAndFlashesTheHealthBar()
    {
        using var world = new GameWorld();
        GameWorld.Player.SetHealth(5f);
        world.Cast();

        Assert.Empty(GameWorld.Summons);
        Assert.True(world.Printed("hud: health bar flash"));
        Assert.True(world.Printed("message: <color=red>Not enough health to summon</color>"));
        // Health stays at 5, so a blocked cast charges nothing.
        Assert.Equal(5f, GameWorld.Player.GetHealth());
    }

    [Fact]
    public void LevelHealthAndCostsFollowTheTotemsBandAndSettings()
    {
        using var world = new GameWorld();
        world.Set("Summon Black Forest Spiteful Carcass", "Summon Health Level", 50f);
        // Blood Magic 45 falls in the black forest totem's level 3 band; with Summon Health Level
        // set to 50 the summon has 200 health and the cast costs 7 health and 7 eitr.
        world.Cast("RD_totem_inv_bforest", bloodMagic: 45);

        Character summon = Assert.Single(GameWorld.Summons);
        Assert.Equal(3, summon.GetLevel());
        Assert.Equal(200f, summon.GetMaxHealth());
        Assert.Equal(93f, GameWorld.Player.GetHealth());
        Assert.Equal(93f, GameWorld.Player.GetEitr());
    }
}
