/*
 * Registers six craftable food items loaded from the "rd_armor" asset bundle through ItemManager.
 * Each item has its recipe and stats open to configuration, a crafting station, a yield of five
 * per craft and a list of ingredients named by game prefab. After each item is defined, its prefab
 * is registered for a shader swap so it renders with the Unity shader. The items are independent
 * of one another and of the summon code in this document.
 */
using ItemManager;
using PieceManager;
using static ItemManager.Item;
using static PieceManager.MaterialReplacer;
namespace Vikings_Summoner;

internal static class Registrations_Food
{
	public static void RegisterFoods()
	{
		// Patty
		Item RD_meat_patty = new Item("rd_armor", "RD_meat_patty", "assets")
		{
		    Configurable = Configurability.Recipe | Configurability.Stats
		};
		// The patty and the mead use CraftingTable.Inventory level 1, so no station is needed. The
		// other four need a Cauldron at level 1.
		RD_meat_patty.Crafting.Add(CraftingTable.Inventory, 1);
		// One craft yields five items. For example, 2 RawMeat and 4 Dandelion produce five
		// patties.
		RD_meat_patty.CraftAmount = 5;
		// Ingredient names must match game item prefab names exactly.
		RD_meat_patty.RequiredItems.Add("RawMeat", 2, 0);
		RD_meat_patty.RequiredItems.Add("Dandelion", 4, 0);
		// Done after the recipe setup. It only swaps the material shader on this item's prefab and
		// does not change the recipe or stats.
		MaterialReplacer.RegisterGameObjectForShaderSwap(RD_meat_patty.Prefab, ShaderType.UseUnityShader);
		// Mead
		Item RD_fruit_mead = new Item("rd_armor", "RD_fruit_mead", "assets")
		{
		    Configurable = Configurability.Recipe | Configurability.Stats
		};
		RD_fruit_mead.Crafting.Add(CraftingTable.Inventory, 1);
		RD_fruit_mead.CraftAmount = 5;
		RD_fruit_mead.RequiredItems.Add("Blueberries", 4, 0);
		RD_fruit_mead.RequiredItems.Add("Raspberry", 4, 0);
		RD_fruit_mead.RequiredItems.Add("Mushroom", 4, 0);
		MaterialReplacer.RegisterGameObjectForShaderSwap(RD_fruit_mead.Prefab, ShaderType.UseUnityShader);
		// Roast
		Item RD_roast_meat = new Item("rd_armor", "RD_roast_meat", "assets")
		{
		    Configurable = Configurability.Recipe | Configurability.Stats
		};
		// From the roast onward, every food needs a Cauldron at level 1 instead of inventory
		// crafting.
		RD_roast_meat.Crafting.Add(CraftingTable.Cauldron, 1);
		RD_roast_meat.CraftAmount = 5;
		RD_roast_meat.RequiredItems.Add("DeerMeat", 2, 0);
		RD_roast_meat.RequiredItems.Add("Dandelion", 4, 0);
		RD_roast_meat.RequiredItems.Add("Thistle", 4, 0);
		MaterialReplacer.RegisterGameObjectForShaderSwap(RD_roast_meat.Prefab, ShaderType.UseUnityShader);
		// Sausage
		Item RD_blood_sausage = new Item("rd_armor", "RD_blood_sausage", "assets")
		{
		    Configurable = Configurability.Recipe | Configurability.Stats
		};
		RD_blood_sausage.Crafting.Add(CraftingTable.Cauldron, 1);
		RD_blood_sausage.CraftAmount = 5;
		RD_blood_sausage.RequiredItems.Add("Entrails", 4, 0);
		RD_blood_sausage.RequiredItems.Add("RawMeat", 1, 0);
		RD_blood_sausage.RequiredItems.Add("Bloodbag", 2, 0);
		MaterialReplacer.RegisterGameObjectForShaderSwap(RD_blood_sausage.Prefab, ShaderType.UseUnityShader);
		// Stew
		Item RD_meat_stew = new Item("rd_armor", "RD_meat_stew", "assets")
		{
		    Configurable = Configurability.Recipe | Configurability.Stats
		};
		// The stew needs the most ingredient types of the six: 6 WolfMeat, 4 Onion, 4 Carrot and 2
		// MushroomYellow, for five servings.
		RD_meat_stew.Crafting.Add(CraftingTable.Cauldron, 1);
		RD_meat_stew.CraftAmount = 5;
		RD_meat_stew.RequiredItems.Add("WolfMeat", 6, 0);
		RD_meat_stew.RequiredItems.Add("Onion", 4, 0);
		RD_meat_stew.RequiredItems.Add("Carrot", 4, 0);
		RD_meat_stew.RequiredItems.Add("MushroomYellow", 2, 0);
		MaterialReplacer.RegisterGameObjectForShaderSwap(RD_meat_stew.Prefab, ShaderType.UseUnityShader);
		// Meatball
		Item RD_meatball = new Item("rd_armor", "RD_meatball", "assets")
		{
		    Configurable = Configurability.Recipe | Configurability.Stats
		};
		RD_meatball.Crafting.Add(CraftingTable.Cauldron, 1);
		RD_meatball.CraftAmount = 5;
		RD_meatball.RequiredItems.Add("LoxMeat", 2, 0);
		RD_meatball.RequiredItems.Add("BarleyFlour", 4, 0);
		RD_meatball.RequiredItems.Add("Cloudberry", 2, 0);
		RD_meatball.RequiredItems.Add("Raspberry", 2, 0);
		MaterialReplacer.RegisterGameObjectForShaderSwap(RD_meatball.Prefab, ShaderType.UseUnityShader);
	}
}
