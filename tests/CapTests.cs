/*
 * Checks the summon cap. A cast past the cap deletes the oldest summon's ZDO, plays the unspawn
 * sound and shows the limit message. The cap depends on the Blood Magic level and an equipped
 * grimoire, and lowering it trims the extra summons. The server's limit-enforcing RPC ignores
 * unknown prefabs and oversized requests.
 */
using Xunit;

namespace Vikings_Summoner.Tests;

public class CapTests
{
    private static ZDOID Uid(Character c) => c.m_nview.GetZDO().m_uid;

    [Fact]
    public void CastPastTheCapRemovesTheOldestSummon()
    {
        using var world = new GameWorld();
        world.Cast();
        // The first summon's ZDOID is kept so the test can show that this one, the oldest, is
        // removed.
        ZDOID first = Uid(GameWorld.Summon!);
        world.Cast();
        world.Cast();

        // At the default Blood Magic of 20 the cap is 2, so the third cast removes the first
        // summon.
        Assert.Equal(2, GameWorld.Summons.Count);
        Assert.DoesNotContain(GameWorld.Summons, s => Uid(s) == first);
        Assert.Null(ZDOMan.instance.GetZDO(first));
        Assert.True(world.Printed("effect sfx_unspawn_rd_armor"));
        Assert.True(world.Printed("message: Maximum number of summons reached"));
    }

    [Fact]
    public void CapFollowsTheBloodMagicBand()
    {
        using var world = new GameWorld();
        // At Blood Magic 40 the cap is 3, so four casts leave three summons.
        for (int i = 0; i < 4; i++) world.Cast(bloodMagic: 40);

        Assert.Equal(3, GameWorld.Summons.Count);
    }

    [Fact]
    public void GrimoireRaisesTheCapAndUnequippingTrimsToTheNewCap()
    {
        using var world = new GameWorld();
        world.Run("give RD_grimoire_summons_01", "equip RD_grimoire_summons_01");
        for (int i = 0; i < 4; i++) world.Cast("RD_totem_inv_bforest_ghost", bloodMagic: 60);
        List<ZDOID> cast = GameWorld.Summons.Select(Uid).ToList();
        Assert.Equal(3, cast.Count);

        // Dropping to Blood Magic 30 and unequipping the grimoire lowers the cap to 1; only the
        // newest summon, cast[2], survives, since Summons is ordered oldest first.
        world.Run("skill BloodMagic 30", "unequip RD_grimoire_summons_01");

        Assert.Equal(new[] { cast[2] }, GameWorld.SummonZdos.Select(z => z.m_uid));
    }

    [Fact]
    public void ServerIgnoresLimitRequestsForUnknownSummonsOrTooManyLimits()
    {
        using var world = new GameWorld();
        Session bob = GameHost.Join("Bob");
        using (Session.Enter(bob)) world.Cast();
        Assert.Single(GameWorld.Summons);

        // The package holds ZDOID.None, the count, then at most 300 pairs of prefab name and 0, so
        // a count above 300 leaves fewer pairs than it claims.
        void Request(int count, string prefab)
        {
            var pkg = new ZPackage();
            pkg.Write(ZDOID.None);
            pkg.Write(count);
            for (int i = 0; i < Math.Min(count, 300); i++)
            {
                pkg.Write(prefab);
                pkg.Write(0);
            }

            using (Session.Enter(bob)) ZRoutedRpc.instance.InvokeRoutedRPC(ZRoutedRpc.instance.GetServerPeerID(), "VS_RPC_EnforceSummonLimits", pkg);
        }

        Request(1, "Greydwarf");
        // A Greydwarf entry and a 257-entry request both leave Bob's summon alone.
        Request(257, "RD_inv_skeleton_meadows");
        Assert.Single(GameWorld.Summons);

        // 256 entries is accepted; Bob's meadows skeleton is removed and Bob is told the maximum
        // was reached.
        Request(256, "RD_inv_skeleton_meadows");
        GameWorld.Advance(0.1f);
        Assert.Empty(GameWorld.Summons);
        Assert.True(world.Printed("[Bob] message: Maximum number of summons reached"));
    }
}
