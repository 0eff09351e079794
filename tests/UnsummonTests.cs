/*
 * Checks the Unsummon interaction on summons: the owner sees and can use it, other players see
 * only the name, and a debug-flying player may unsummon anyone. The RPC is refused from a peer
 * that does not own the summon, and use has a half-second cooldown. The game's own
 * unsummon-by-distance and feeding must not act on summons, while a killed summon's ZDO must be
 * cleared.
 */
using Xunit;

namespace Vikings_Summoner.Tests;

public class UnsummonTests
{
    /// <summary>
    /// Localized hover text of the summon.
    /// </summary>
    private static string Hover(Character c) => Localization.instance.Localize(c.GetComponent<Hoverable>().GetHoverText());

    /// <summary>
    /// Joins Bob and casts under his session so the returned summon is his.
    /// </summary>
    private static Character CastAsBob(GameWorld world)
    {
        Session bob = GameHost.Join("Bob");
        using (Session.Enter(bob)) world.Cast();
        return GameWorld.Summon!;
    }

    [Fact]
    public void OwnerSeesTheUnsummonActionAndUsesIt()
    {
        using var world = new GameWorld();
        world.Cast();

        // The owner's hover adds the E prompt for Unsummon below the name.
        Assert.Equal("Meadows Skeleton\n[<color=yellow><b>E</b></color>] Unsummon", Hover(GameWorld.Summon!));
        world.Run("use 1");
        GameWorld.Advance(0.1f);

        Assert.Empty(GameWorld.SummonZdos);
        Assert.True(world.Printed("effect sfx_unspawn_rd_armor"));
    }

    [Fact]
    public void OthersSeeOnlyTheNameAndCannotUnsummon()
    {
        using var world = new GameWorld();
        Character summon = CastAsBob(world);

        Assert.Equal("Meadows Skeleton", Hover(summon));
        world.Run("use 1");
        GameWorld.Advance(0.1f);
        // The use goes through but prints that nothing happens, and the summon stays.
        Assert.True(world.Printed("nothing happens to summon 1"));
        Assert.Single(GameWorld.SummonZdos);
    }

    [Fact]
    public void DebugFlyingPlayerMayUnsummonAnyone()
    {
        using var world = new GameWorld();
        CastAsBob(world);
        GameWorld.Player.m_debugFly = true;
        GameWorld.Advance(0.5f);

        world.Run("use 1");
        GameWorld.Advance(0.1f);
        Assert.Empty(GameWorld.SummonZdos);
    }

    [Fact]
    public void UnsummonRpcFromAPeerThatDoesNotOwnTheSummonIsRefused()
    {
        using var world = new GameWorld();
        world.Cast();
        Character summon = GameWorld.Summon!;

        // The RPC is sent under Bob's session, who does not own the summon.
        using (Session.Enter(GameHost.Join("Bob"))) summon.m_nview.InvokeRPC("VS_RPC_Unsummon");
        GameWorld.Advance(0.1f);
        Assert.Single(GameWorld.SummonZdos);
    }

    [Fact]
    public void UseHasAHalfSecondCooldown()
    {
        using var world = new GameWorld();
        world.Cast();
        Character summon = GameWorld.Summon!;
        summon.m_nview.GetZDO().SetOwner(12345L);
        Interactable interact = summon.GetComponent<Interactable>();

        // The second call within the cooldown must return false; after 0.6 s use works again.
        Assert.True(interact.Interact(GameWorld.Player, false, false));
        Assert.False(interact.Interact(GameWorld.Player, false, false));
        GameWorld.Advance(0.6f);
        Assert.True(interact.Interact(GameWorld.Player, false, false));
    }

    [Fact]
    public void GamesOwnUnsummonAndFeedingAreOffForSummonsAndDeadSummonsAreCleared()
    {
        using var world = new GameWorld();
        world.Cast();
        Character summon = GameWorld.Summon!;
        // A 1 unit unsummon distance would let the game's own unsummon act if it were on.
        summon.GetComponent<Tameable>().m_unSummonDistance = 1f;
        world.Run("give RD_meat_patty", "use 1 RD_meat_patty");
        GameWorld.Advance(0.5f);
        Assert.True(summon);
        // The patty must not be eaten: the count stays 1 and the summon is still alive.
        Assert.Equal(1, GameWorld.Player.GetInventory().CountItems("RD_meat_patty"));

        // Killing the summon must destroy it and clear its ZDO within half a second.
        GameWorld.Damage(summon, 1000f);
        GameWorld.Advance(0.5f);
        Assert.False(summon);
        Assert.Empty(GameWorld.SummonZdos);
    }
}
