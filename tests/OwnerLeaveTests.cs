/*
 * Checks that a player's summons are removed when that player teleports, dies or leaves, and that
 * other players' summons are kept. Owners are matched by the name stored on each summon ZDO. A
 * failed teleport must keep summons. The removal RPC must act only when the sender names its own
 * id with the expected reason.
 */
using Xunit;

namespace Vikings_Summoner.Tests;

public class OwnerLeaveTests
{
    /// <summary>
    /// Owner name as stored on the summon ZDO.
    /// </summary>
    private static string Owner(ZDO zdo) => zdo.GetString("VS_OwnerName");

    [Fact]
    public void SummonsLeaveWhenTheirOwnerTeleportsDiesOrLogsOut()
    {
        using var world = new GameWorld();
        world.Cast();
        world.Cast();
        world.Run("teleport 100 0 100");
        Assert.Empty(GameWorld.SummonZdos);

        world.Cast();
        world.Cast();
        world.Run("die");
        Assert.Empty(GameWorld.SummonZdos);
        // Time passes after the death before the next casts.
        GameWorld.Advance(4f);

        world.Cast();
        // Session.Enter makes the cast run as Bob, so one summon belongs to each player.
        using (Session.Enter(GameHost.Join("Bob"))) world.Cast();
        Assert.Equal(2, GameWorld.SummonZdos.Count);
        // Only Bob's summon goes when he leaves; the host's summon remains.
        world.Run("leave Bob");
        Assert.Equal("Viking", Owner(Assert.Single(GameWorld.SummonZdos)));
    }

    [Fact]
    public void FailedTeleportKeepsTheSummons()
    {
        using var world = new GameWorld();
        world.Cast();
        // Carrying Iron makes the teleport fail, so the summon must stay.
        world.Run("give Iron 1", "teleport 100 0 100");

        Assert.True(world.Printed("teleport failed"));
        Assert.Single(GameWorld.SummonZdos);
    }

    [Fact]
    public void RemoveOwnedSummonsRpcIsCheckedAgainstTheSender()
    {
        using var world = new GameWorld();
        world.Cast();
        Session bob = GameHost.Join("Bob");
        using (Session.Enter(bob)) world.Cast();
        ZDO bobs = GameWorld.SummonZdos.Single(z => Owner(z) == "Bob");
        // The host takes ownership of Bob's summon ZDO, so removal cannot depend on Bob owning it.
        bobs.SetOwner(Session.Host.Id);

        void Send(string platformId, int reason)
        {
            using (Session.Enter(bob)) ZRoutedRpc.instance.InvokeRoutedRPC("VS_RPC_RemoveOwnedSummons", platformId, reason);
        }

        // Neither a foreign platform id nor reason 0 may remove anything.
        Send("Steam_1000", 4);
        Send(bob.UserId.ToString(), 0);
        Assert.Equal(2, GameWorld.SummonZdos.Count);

        // Bob's own id with reason 4 removes only his summon.
        Send(bob.UserId.ToString(), 4);
        Assert.Equal("Viking", Owner(Assert.Single(GameWorld.SummonZdos)));
    }

    [Fact]
    public void OwnerDeathLeavesOtherPlayersSummons()
    {
        using var world = new GameWorld();
        using (Session.Enter(GameHost.Join("Bob"))) world.Cast();
        world.Cast();
        // The host's death must leave Bob's summon alone.
        world.Run("die");

        Assert.Equal("Bob", Owner(Assert.Single(GameWorld.SummonZdos)));
    }
}
