/*
 * Checks the summon model shown beside the character on the main menu. A helper equips items and
 * leaves to the menu, and the model is found by its name suffix. A totem in either hand must
 * produce an inert model at a fixed spot, other gear must produce none, and entering the world or
 * clearing the preview must remove it.
 */
using Xunit;

namespace Vikings_Summoner.Tests;

public class MenuPreviewTests
{
    /// <summary>
    /// Null when no scene object carries the menu preview suffix.
    /// </summary>
    private static GameObject? Model => Engine.SceneObjects().FirstOrDefault(go => go.name.EndsWith("_menu_MenuPreview"));

    private static void LeaveToMenuWearing(GameWorld world, params string[] items)
    {
        foreach (string item in items) world.Run("give " + item, "equip " + item);
        GameHost.StartMenu();
        // The short advance lets the menu build its preview before the checks.
        GameWorld.Advance(0.2f);
    }

    [Fact]
    public void TotemInHandShowsItsSummonBesideThePreview()
    {
        using var world = new GameWorld();
        LeaveToMenuWearing(world, "RD_totem_inv_bforest_ghost");

        GameObject model = Model!;
        Assert.Equal("RD_inv_ghost_bforest_menu_MenuPreview", model.name);
        Assert.Equal(new Vector3(2f, 0f, -2f), model.transform.position);
        // Passing false to IsType accepts derived array types; every collider, including inactive
        // ones, must be disabled.
        Assert.All(Assert.IsType<Collider[]>(model.GetComponentsInChildren<Collider>(true), false), c => Assert.False(c.enabled));
        // Rigidbodies must be kinematic and ignore collisions so the preview cannot be pushed or
        // collide.
        Assert.All(model.GetComponentsInChildren<Rigidbody>(true), r => Assert.True(r.isKinematic && !r.detectCollisions));
        Assert.True(world.Printed("menu: beside the character: RD_inv_ghost_bforest_menu_MenuPreview"));

        GameHost.EnterWorld();
        GameWorld.Advance(0.1f);
        Assert.Null(Model);
    }

    [Fact]
    public void NoTotemNoModel()
    {
        using var world = new GameWorld();
        LeaveToMenuWearing(world, "RD_inv_staff_meadows");

        Assert.Null(Model);
    }

    [Fact]
    public void TotemInTheLeftHandCountsAndAClearedPreviewTakesTheModel()
    {
        using var world = new GameWorld();
        ItemDrop.ItemData.SharedData shield = ObjectDB.instance.GetItemPrefab("RD_totem_inv_swamp").GetComponent<ItemDrop>().m_itemData.m_shared;
        // Turns the totem into a shield so equipping puts it in the left hand; the shared data
        // belongs to the prefab.
        shield.m_itemType = ItemDrop.ItemData.ItemType.Shield;
        try
        {
            LeaveToMenuWearing(world, "RD_totem_inv_swamp");
            Assert.NotNull(FejdStartup.instance.m_playerInstance.GetComponent<Player>().m_leftItem);
            Assert.Equal("RD_inv_draugr_swamp_menu_MenuPreview", Model!.name);
        }
        finally
        {
            // Restores the prefab's item type so later tests see the original two-handed totem
            // even if an assertion fails.
            shield.m_itemType = ItemDrop.ItemData.ItemType.TwoHandedWeapon;
        }

        // Clearing the character preview must take the summon model with it.
        FejdStartup.instance.ClearCharacterPreview();
        GameWorld.Advance(0.1f);
        Assert.Null(Model);
    }
}
