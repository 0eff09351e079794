/*
 * Checks that the HUD damage flash is skipped for the health the local player pays to cast with
 * the summoning staff, even when another hit lands in the next frame. Other damage, other
 * attackers and other weapons that cost health still flash, and the count of flash lines tells the
 * cases apart.
 */
using Xunit;

namespace Vikings_Summoner.Tests;

public class FlashTests
{
    /// <summary>Starts an attack and hits the player in the frame right after its update paid the cost.</summary>
    private static void AttackThenHit(Humanoid attacker, string weapon)
    {
        attacker.GetInventory().AddItem(ObjectDB.instance.GetItemPrefab(weapon), 1);
        attacker.EquipItem(attacker.GetInventory().GetAllItems().Last());
        Assert.True(attacker.StartAttack(null, false));
        // One 0.05 s step lets the attack's update pay its health cost before the 1-point hit
        // arrives.
        GameHost.Step(0.05f);
        GameWorld.Damage(GameWorld.Player, 1f);
    }

    [Fact]
    public void PayingTheSummonCostDoesNotFlashButOtherDamageDoes()
    {
        using var world = new GameWorld();
        world.Cast();
        Assert.Equal(95f, GameWorld.Player.GetHealth());
        Assert.False(world.Printed("hud: damage flash"));

        world.Run("hit 10");
        Assert.Equal(1, world.Count("hud: damage flash"));
    }

    [Fact]
    public void DamageRightAfterTheCostIsPaidIsStillSkipped()
    {
        using var world = new GameWorld();
        // Blood Magic 20 is enough for the meadows staff attack to go ahead and pay its cost.
        world.Run("skill BloodMagic 20");
        AttackThenHit(GameWorld.Player, "RD_inv_staff_meadows");

        Assert.False(world.Printed("hud: damage flash"));
    }

    [Fact]
    public void OtherAttackersAndWeaponsDoNotSkipTheFlash()
    {
        using var world = new GameWorld();
        var greydwarf = Object.Instantiate(ZNetScene.instance.GetPrefab("Greydwarf"), new Vector3(0f, 0f, 50f), Quaternion.identity).GetComponent<Humanoid>();
        AttackThenHit(greydwarf, "RD_inv_staff_meadows");
        Assert.Equal(1, world.Count("hud: damage flash"));

        Attack sword = ObjectDB.instance.GetItemPrefab("RD_skeleton_iron_sword_inv").GetComponent<ItemDrop>().m_itemData.m_shared.m_attack;
        // The sword's shared attack data is changed so that it costs 1 health; the finally block
        // puts it back so later tests see the prefab unchanged.
        sword.m_attackHealth = 1f;
        try
        {
            AttackThenHit(GameWorld.Player, "RD_skeleton_iron_sword_inv");
        }
        finally
        {
            sword.m_attackHealth = 0f;
        }

        // One flash comes from the greydwarf case, and two more from the sword's health cost and
        // the hit after it.
        Assert.Equal(3, world.Count("hud: damage flash"));
    }
}
