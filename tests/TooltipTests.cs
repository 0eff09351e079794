/*
 * Checks item tooltips after localization: totem and grimoire texts must show the configured
 * lifetime, costs and grimoire bonuses. The totem's summon cost must include the equipped
 * grimoire's factor. The tooltip must not write configured costs back into the prefab's attack.
 * Items outside this set keep the game's own health label.
 */
using Xunit;

namespace Vikings_Summoner.Tests;

public class TooltipTests
{
    /// <summary>
    /// Prefab item data, not an inventory copy, so edits here reach the shared prefab.
    /// </summary>
    private static ItemDrop.ItemData Prefab(string name) => ObjectDB.instance.GetItemPrefab(name).GetComponent<ItemDrop>().m_itemData;

    private static string Tooltip(string name) =>
        Localization.instance.Localize(ItemDrop.ItemData.GetTooltip(Prefab(name), 1, false, 0f, -1, false));

    [Fact]
    public void TotemAndGrimoireTooltipsShowTheConfiguredFigures()
    {
        using var world = new GameWorld();
        string totem = Tooltip("RD_totem_inv_meadows");
        Assert.StartsWith("Summons a Meadows Skeleton that lasts 50 s, 10 s more per totem level.", totem);
        Assert.Contains("Summon cost: <color=orange>5 %</color>", totem);
        Assert.Contains("Eitr use: <color=orange>5</color>", totem);
        Assert.Contains("Summon cost: <color=orange>5 %</color>", Tooltip("RD_inv_staff_meadows"));
        Assert.Contains("+1 max summons, summon health cost +5%, max health -5%", Tooltip("RD_grimoire_summons_01"));

        world.Run("give RD_grimoire_summons_01", "equip RD_grimoire_summons_01");
        Assert.Contains("Summon cost: <color=orange>5.25 %</color>", Tooltip("RD_totem_inv_meadows"));
    }

    [Fact]
    public void TooltipLeavesTheTotemsAttackAsItWas()
    {
        using var world = new GameWorld();
        world.Set("Summon Meadows Skeleton", "Eitr Cost", 9f);
        world.Set("Summon Meadows Skeleton", "Health Cost", 8f);
        Attack attack = Prefab("RD_totem_inv_meadows").m_shared.m_attack;

        string tooltip = Tooltip("RD_totem_inv_meadows");
        Assert.Contains("Eitr use: <color=orange>9</color>", tooltip);
        Assert.Contains("Summon cost: <color=orange>8 %</color>", tooltip);
        // The prefab attack keeps 5 eitr, 0 flat health and 5% health even though the tooltip
        // shows 9 and 8.
        Assert.Equal((5f, 0f, 5f), (attack.m_attackEitr, attack.m_attackHealth, attack.m_attackHealthPercentage));
    }

    [Fact]
    public void DescriptionPlaceholdersFollowTheSettings()
    {
        using var world = new GameWorld();
        world.Set("Summon Meadows Skeleton", "Life Time", 77f);
        world.Set("Grimoire Summoning II", "Extra Summons", 4);

        Assert.StartsWith("Summons a Meadows Skeleton that lasts 77 s", Tooltip("RD_totem_inv_meadows"));
        Assert.Contains("+4 max summons", Tooltip("RD_grimoire_summons_02"));
    }

    [Fact]
    public void OtherItemsKeepTheGamesHealthLabel()
    {
        using var world = new GameWorld();
        Attack attack = Prefab("RD_skeleton_iron_sword_inv").m_shared.m_attack;
        // A flat health cost on a non-summon item must show the game's "Health use" label.
        attack.m_attackHealth = 3f;
        try
        {
            Assert.Contains("Health use: <color=orange>3</color>", Tooltip("RD_skeleton_iron_sword_inv"));
        }
        finally
        {
            // Put back so the prefab is unchanged for later tests.
            attack.m_attackHealth = 0f;
        }
    }
}
