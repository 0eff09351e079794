/*
 * Checks grimoires: they go into a separate Tome slot beside utility items, add a status effect,
 * lower max health by a set share and raise the health cost of summoning. Casts spend a share of
 * max health scaled by the grimoire factor. Unequipping, swapping, dropping or unequipping
 * everything must remove the effect and restore max health.
 */
using Xunit;

namespace Vikings_Summoner.Tests;

public class TomeTests
{
    private static Player P => GameWorld.Player;
    /// <summary>
    /// Status effects are looked up by the stable hash of their name.
    /// </summary>
    private static bool Has(string effect) => P.m_seman.HaveStatusEffect(effect.GetStableHashCode());
    /// <summary>
    /// First inventory item whose shared name matches; throws if none.
    /// </summary>
    private static ItemDrop.ItemData Item(string name) => P.GetInventory().GetAllItems().First(i => i.m_shared.m_name == name);

    [Fact]
    public void GrimoireGoesToTheTomeSlotWithItsEffects()
    {
        using var world = new GameWorld();
        world.Run("give BeltStrength", "give RD_grimoire_summons_01", "equip BeltStrength", "equip RD_grimoire_summons_01", "status");

        // The belt stays in the utility slot while the grimoire is equipped as well.
        Assert.Same(Item("BeltStrength"), P.m_utilityItem);
        Assert.True(Item("RD_grimoire_summons_01").m_equipped);
        Assert.True(P.IsItemEquiped(Item("RD_grimoire_summons_01")));
        Assert.Equal(2f, P.GetEquipmentWeight());
        Assert.True(world.Printed("AzuEPI slot Tome: RD_grimoire_summons_01"));
        Assert.True(Has("SE_Summon_extra_01"));
        Assert.Equal(95f, P.GetMaxHealth());

        world.Cast();
        // Cost is 5% of max health times 1.05: 95 × 0.05 × 1.05 = 4.9875, leaving 90.0125.
        Assert.Equal(95f - 95f * 0.05f * 1.05f, P.GetHealth(), 3);
        world.Run("unequip RD_grimoire_summons_01");
        Assert.Equal(100f, P.GetMaxHealth());
        Assert.False(Has("SE_Summon_extra_01"));
    }

    [Theory]
    [InlineData(1, 95f, 1.05f)]
    [InlineData(2, 90f, 1.10f)]
    [InlineData(3, 85f, 1.15f)]
    public void EachGrimoireLevelHasItsNumbers(int level, float maxHealth, float costFactor)
    {
        using var world = new GameWorld();
        world.Run($"give RD_grimoire_summons_0{level}", $"equip RD_grimoire_summons_0{level}");
        Assert.Equal(maxHealth, P.GetMaxHealth(), 3);

        // One more cast than the summons asserted, yet the health check charges every cast; for
        // level 2, 90 − 5 × 90 × 0.05 × 1.10 = 65.25.
        for (int i = 0; i < 3 + level; i++) world.Cast(bloodMagic: 20);
        Assert.Equal(2 + level, GameWorld.Summons.Count);
        Assert.Equal(maxHealth - (3 + level) * maxHealth * 0.05f * costFactor, P.GetHealth(), 2);
    }

    [Fact]
    public void HealthPenaltyIsClampedAtNinetyPercentAndHealthFollowsOnEquip()
    {
        using var world = new GameWorld();
        world.Set("Grimoire Summoning I", "Player Health Penalty", 95f);
        world.Run("give RD_grimoire_summons_01", "equip RD_grimoire_summons_01");

        // A 95% penalty is clamped to 90%, leaving 10 of 100 max health, and current health drops
        // to match.
        Assert.Equal(10f, P.GetMaxHealth(), 3);
        Assert.Equal(10f, P.GetHealth(), 3);
    }

    [Fact]
    public void SwappingTomesKeepsOnlyTheNewOnesEffect()
    {
        using var world = new GameWorld();
        // Equipping the second grimoire must unequip the first and replace its effect.
        world.Run("give RD_grimoire_summons_01", "give RD_grimoire_summons_02", "equip RD_grimoire_summons_01", "equip RD_grimoire_summons_02");

        Assert.False(Item("RD_grimoire_summons_01").m_equipped);
        Assert.True(Item("RD_grimoire_summons_02").m_equipped);
        Assert.False(Has("SE_Summon_extra_01"));
        Assert.True(Has("SE_Summon_extra_02"));
    }

    [Fact]
    public void DroppedOrAllUnequippedTomeTakesItsEffectAlong()
    {
        using var world = new GameWorld();
        world.Run("give RD_grimoire_summons_01", "equip RD_grimoire_summons_01");
        P.UnequipAllItems();
        Assert.False(Has("SE_Summon_extra_01"));

        world.Run("equip RD_grimoire_summons_01");
        ItemDrop.ItemData tome = Item("RD_grimoire_summons_01");
        // Dropping the equipped grimoire must unequip it, remove its effect and restore max health
        // to 100.
        P.DropItem(P.GetInventory(), tome, 1);
        Assert.False(tome.m_equipped);
        Assert.False(Has("SE_Summon_extra_01"));
        Assert.Equal(100f, P.GetMaxHealth());
    }

    [Fact]
    public void UtilityExclusivityKeepsTomesButStillSwapsOtherUtilityItems()
    {
        using var world = new GameWorld();
        world.Run("give BeltStrength", "give BeltStrength", "give RD_grimoire_summons_01", "equip RD_grimoire_summons_01", "equip BeltStrength");
        Assert.True(Item("RD_grimoire_summons_01").m_equipped);

        ItemDrop.ItemData[] belts = P.GetInventory().GetAllItems().Where(i => i.m_shared.m_name == "BeltStrength").ToArray();
        // The second belt replaces the first in the utility slot, but the grimoire stays equipped.
        P.EquipItem(belts[1]);
        Assert.True(belts[1].m_equipped);
        Assert.False(belts[0].m_equipped);
        Assert.True(Item("RD_grimoire_summons_01").m_equipped);
    }
}
