/*
 * Checks the regeneration debuff that active summons put on their owner, looked up by the stable
 * hash of its name. Its icon text is the summon count and its health regen multiplier falls by the
 * configured penalty per summon, stopping at zero. It goes away when the summons are gone, when
 * the setting is off, or when its updater component is destroyed, and it lands only on the
 * summon's owner.
 */
using Xunit;

namespace Vikings_Summoner.Tests;

public class BurdenTests
{
    private static readonly int Burden = "SE_VS_SummonOwnerRegenDebuff".GetStableHashCode();

    private static StatusEffect? Effect => GameWorld.Player.m_seman.GetStatusEffect(Burden);

    [Fact]
    public void ActiveSummonsBurdenTheOwnersRegeneration()
    {
        using var world = new GameWorld();
        world.Cast();
        world.Cast();

        StatusEffect burden = Effect!;
        // Two casts give two active summons, so the icon text is "2".
        Assert.Equal("2", burden.GetIconText());
        Assert.Equal("ico_debuff", burden.m_icon.name);
        Assert.Contains("Summoner's burden [icon ico_debuff, text 2] - 2 active summon(s): health regeneration -2%",
            Hud.instance.GetStatusEffectLines(GameWorld.Player));
        // Two summons giving 0.98 means 0.01 per summon under the default penalty: 1 - 2 × 0.01.
        Assert.Equal(0.98f, ((SE_Stats)burden).m_healthRegenMultiplier, 4);

        world.Run("use 1", "use 1");
        // The 1.5 s advance gives the periodic updater time to notice that the summons are gone.
        GameWorld.Advance(1.5f);
        Assert.Null(Effect);
    }

    [Fact]
    public void RegenerationMultiplierFallsWithEachSummonDownToZero()
    {
        using var world = new GameWorld();
        world.Set("01 - General", "Health Regen Debuff Penalty", 0.6f);
        world.Cast();
        // With a penalty of 0.6 and one summon the multiplier is 1 - 0.6 = 0.4.
        Assert.Equal(0.4f, ((SE_Stats)Effect!).m_healthRegenMultiplier, 4);

        world.Cast();
        // A second summon would give 1 - 1.2 = -0.2, which is clamped to exactly 0.
        Assert.Equal(0f, ((SE_Stats)Effect!).m_healthRegenMultiplier);
        float health = GameWorld.Player.GetHealth();
        // With a multiplier of zero, 10.5 s pass with no health regained at all.
        GameWorld.Advance(10.5f);
        Assert.Equal(health, GameWorld.Player.GetHealth());
    }

    [Fact]
    public void BurdenGoesWithTheSettingOffAndWithItsUpdater()
    {
        using var world = new GameWorld();
        world.Cast();
        Assert.NotNull(Effect);
        world.Set("01 - General", "Health Regen Debuff", false);
        GameWorld.Advance(1.5f);
        Assert.Null(Effect);

        world.Set("01 - General", "Health Regen Debuff", true);
        GameWorld.Advance(1.5f);
        Assert.NotNull(Effect);
        // The updater is found by type name because the plug-in's types are not referenced at
        // compile time; removing it must drop the effect within one short step.
        Object.Destroy(GameWorld.Player.GetComponents<Component>().Single(c => c.GetType().Name == "SummonerOwnerDebuffUpdater"));
        GameWorld.Advance(0.1f);
        Assert.Null(Effect);
    }

    [Fact]
    public void OtherPlayersSummonsDoNotBurdenTheHost()
    {
        using var world = new GameWorld();
        Session bob = GameHost.Join("Bob");
        // Bob's session does the casting, so the summon belongs to Bob and not to the host player.
        using (Session.Enter(bob)) world.Cast();
        GameWorld.Advance(1.5f);

        Assert.Null(Effect);
        Assert.NotNull(bob.Player.m_seman.GetStatusEffect(Burden));
    }
}
