/*
 * Checks how summons move. A ground summon trails its owner and stops 4.5 to 6 m away on the flat,
 * while a flying summon stays near and 1 to 4 m above its owner. A reachable enemy is chased ahead
 * of the owner and shown on the HUD. The owner is set as follow target again after the world is
 * reloaded.
 */
using Xunit;

namespace Vikings_Summoner.Tests;

public class FollowTests
{
    /// <summary>
    /// Distances are measured on the ground plane only, so a flying summon's height does not count.
    /// </summary>
    private static float Flat(Vector3 a, Vector3 b) => Utils.DistanceXZ(a, b);
    private static Vector3 PlayerPos => GameWorld.Player.transform.position;

    [Fact]
    public void GroundSummonFollowsItsOwnerAndStopsWithinSixMetres()
    {
        using var world = new GameWorld();
        world.Cast();
        world.Run("walk 20 0");
        GameWorld.Advance(10f);

        // After 10 s of the player walking away, the skeleton must have caught up without closing
        // in nearer than 4.5 m.
        Assert.InRange(Flat(GameWorld.Summon!.transform.position, PlayerPos), 4.5f, 6f);
    }

    [Fact]
    public void FlyingSummonHoldsAboveItsOwner()
    {
        using var world = new GameWorld();
        world.Cast("RD_totem_inv_mountain_valkyrie", bloodMagic: 40);
        world.Run("walk 30 0");
        GameWorld.Advance(12f);

        Vector3 valkyrie = GameWorld.Summon!.transform.position;
        Assert.InRange(Flat(valkyrie, PlayerPos), 0f, 10.2f);
        // The valkyrie may sit up to 10.2 m away on the flat but must stay between 1 and 4 m
        // higher than the player.
        Assert.InRange(valkyrie.y - PlayerPos.y, 1f, 4f);
    }

    [Fact]
    public void RealTargetComesBeforeTheOwnerAndTheHudShowsIt()
    {
        using var world = new GameWorld();
        world.Cast();
        world.Run("hud");
        Assert.True(world.Printed("hud: Meadows Skeleton: no mark"));

        GameObject greydwarf = Object.Instantiate(ZNetScene.instance.GetPrefab("Greydwarf"), new Vector3(0f, 0f, 14f), Quaternion.identity);
        // The greydwarf's speed is zeroed so it stays 14 m out and the skeleton has to come to it.
        greydwarf.GetComponent<Character>().m_speed = 0f;
        GameWorld.Advance(4f);
        world.Run("hud");

        // Being within 2 m of the greydwarf shows the skeleton went for the enemy rather than
        // staying by its owner.
        Assert.InRange(Flat(GameWorld.Summon!.transform.position, greydwarf.transform.position), 0f, 2f);
        Assert.True(world.Printed("hud: Meadows Skeleton: Aware (ico_summon_combat)"));
        Assert.True(world.Printed("hud: Greydwarf: Alerted (hud_alerted)"));

        world.Run("killall");
        GameWorld.Advance(0.5f);
        // Lines are cleared so the HUD check below matches exactly the one line of the skeleton
        // with no target.
        world.Lines.Clear();
        world.Run("hud");
        Assert.Equal(new[] { "hud: Meadows Skeleton: no mark" }, world.Lines);
    }

    [Fact]
    public void FollowTargetIsRestoredAfterTheWorldIsLoaded()
    {
        using var world = new GameWorld();
        world.Cast();
        // Going back to the menu and entering again reloads the world, which drops the live follow
        // link.
        GameHost.StartMenu();
        GameHost.EnterWorld();
        GameWorld.Advance(2f);

        // Two seconds after loading, the summon must be following the local player again.
        Assert.Same(GameWorld.Player.gameObject, GameWorld.Summon!.GetComponent<MonsterAI>().GetFollowTarget());
    }
}
