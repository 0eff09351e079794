/*
 * Checks that the plug-in's items, recipes, build pieces and prefabs are registered with the game,
 * and that crafting follows the necromancer table and its extensions. Food recipes yield five
 * items at a time, and each summon grimoire carries a status effect that is also registered in
 * ObjectDB.
 */
using Xunit;

namespace Vikings_Summoner.Tests;

public class ContentTests
{
    /// <summary>
    /// Single throws when an item has no recipe or several; the m_item check skips recipes that
    /// have no item.
    /// </summary>
    private static Recipe RecipeOf(string item) => ObjectDB.instance.m_recipes.Single(r => r.m_item && r.m_item.name == item);

    [Fact]
    public void PluginContentReachesTheGame()
    {
        using var world = new GameWorld();

        string[] staffs = { "meadows", "bforest", "swamp", "mountain", "plains", "mistlands", "ashlands" };
        // Each of the seven biomes needs a staff recipe and four armor recipes, 35 in all.
        foreach (string biome in staffs)
        {
            Assert.NotNull(RecipeOf("RD_inv_staff_" + biome));
            foreach (string slot in new[] { "helmet", "chest", "legs", "cape" }) Assert.NotNull(RecipeOf($"RD_inv_{slot}_{biome}"));
        }

        Assert.Equal(6, ObjectDB.instance.m_recipes.Count(r => r.m_item.name.StartsWith("RD_grimoire_")));
        Assert.Equal(11, ObjectDB.instance.m_recipes.Count(r => r.m_item.name.StartsWith("RD_totem_inv_")));
        Assert.Equal(6, new[] { "RD_meat_patty", "RD_fruit_mead", "RD_roast_meat", "RD_blood_sausage", "RD_meat_stew", "RD_meatball" }
            .Count(f => RecipeOf(f).m_amount == 5));
        Assert.NotNull(ObjectDB.instance.GetItemPrefab("RD_skeleton_iron_sword_inv"));
        // The sword exists as an item prefab but has no recipe, so it cannot be crafted.
        Assert.DoesNotContain(ObjectDB.instance.m_recipes, r => r.m_item.name == "RD_skeleton_iron_sword_inv");

        PieceTable hammer = ObjectDB.instance.GetItemPrefab("Hammer").GetComponent<ItemDrop>().m_itemData.m_shared.m_buildPieces;
        List<GameObject> tables = hammer.m_pieces.Where(p => p.name.StartsWith("RD_necromancer_table")).ToList();
        Assert.Equal(9, tables.Count);
        // Each table piece's category index is looked up in the hammer's labels, and every one
        // must read "Summoner Mastery".
        Assert.All(tables, t => Assert.Equal("Summoner Mastery", hammer.m_categoryLabels[(int)t.GetComponent<Piece>().m_category]));
        foreach (string prefab in new[] { "RD_inv_skeleton_meadows", "RD_inv_unbjorn_plains", "vfx_unspawn_rd_armor", "sfx_unspawn_rd_armor", "ataque_totem_inv_meadows" })
            Assert.NotNull(ZNetScene.instance.GetPrefab(prefab));
    }

    [Fact]
    public void MeadowsStaffIsCraftedAtTheNecromancerTable()
    {
        using var world = new GameWorld();
        // These materials are given only so the table can be built; the staff's own materials come
        // later.
        world.Run("give Wood 20", "give Resin 10", "give DeerHide 10", "build RD_necromancer_table");
        Recipe staff = RecipeOf("RD_inv_staff_meadows");
        Assert.Equal("RD_necromancer_table", Utils.GetPrefabName(staff.m_craftingStation.gameObject));
        Assert.Equal(1, staff.m_minStationLevel);
        // Each resource is shown as name, amount to craft, then the extra amount per upgrade
        // level.
        Assert.Equal("TrophyBoar 1/0, Wood 16/8, GreydwarfEye 10/4, Flint 10/4",
            string.Join(", ", staff.m_resources.Select(r => $"{r.m_resItem.name} {r.m_amount}/{r.m_amountPerLevel}")));

        world.Run("give TrophyBoar 1", "give Wood 16", "give GreydwarfEye 10", "give Flint 10", "craft RD_inv_staff_meadows");
        Inventory inventory = GameWorld.Player.GetInventory();
        Assert.Equal(1, inventory.CountItems("RD_inv_staff_meadows"));
        // Crafting must use up all the Wood, Flint and the trophy the player holds.
        Assert.Equal(0, inventory.CountItems("Wood") + inventory.CountItems("Flint") + inventory.CountItems("TrophyBoar"));

        // Without a TrophyBoar the craft is refused and the newly given 16 Wood stays untouched.
        world.Run("give Wood 16", "craft RD_inv_staff_meadows");
        Assert.True(world.Printed("Missing requirements: TrophyBoar 1"));
        Assert.Equal(16, inventory.CountItems("Wood"));
    }

    [Fact]
    public void StationLevelComesFromItsExtensions()
    {
        using var world = new GameWorld();
        world.Run("give Wood 30", "give Resin 10", "give DeerHide 15", "give GreydwarfEye 10", "build RD_necromancer_table",
            "give TrophySkeleton", "give RoundLog 12", "give SurtlingCore 5", "give Bronze 6", "craft RD_inv_staff_bforest");
        // The black forest staff needs a level 2 station, and the base table alone does not reach
        // it.
        Assert.True(world.Printed("Requires a crafting station: RD_necromancer_table level 2"));

        // Building the first extension next to the table raises it to level 2, and the same craft
        // then succeeds.
        world.Run("build RD_necromancer_table_ext_01", "craft RD_inv_staff_bforest");
        Assert.Equal(1, GameWorld.Player.GetInventory().CountItems("RD_inv_staff_bforest"));
    }

    [Fact]
    public void FoodIsCraftedFiveAtATimeAndTheSummonGrimoireCarriesItsEffect()
    {
        using var world = new GameWorld();
        // 2 RawMeat and 4 Dandelion make one craft, which yields 5 patties.
        world.Run("give RawMeat 2", "give Dandelion 4", "craft RD_meat_patty");
        Assert.Equal(5, GameWorld.Player.GetInventory().CountItems("RD_meat_patty"));

        for (int i = 1; i <= 3; i++)
        {
            StatusEffect effect = ObjectDB.instance.GetItemPrefab($"RD_grimoire_summons_0{i}").GetComponent<ItemDrop>().m_itemData.m_shared.m_equipStatusEffect;
            Assert.Equal($"SE_Summon_extra_0{i}", effect.name);
            // The lookup by name hash must return the very object the grimoire holds, so the
            // effect is registered with ObjectDB and not just attached to the item.
            Assert.Same(effect, ObjectDB.instance.GetStatusEffect(effect.NameHash()));
        }
    }
}
