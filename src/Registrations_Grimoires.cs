using BepInEx;
using ServerSync;
using ItemManager;
using PieceManager;
using LocalizationManager;
using System.Runtime.CompilerServices;
using UnityEngine;
using HarmonyLib;
using BepInEx.Configuration;
using JetBrains.Annotations;

namespace Vikings_Summoner
{
	/// <summary>
	/// Registers the grimoire items. Each recipe names its station by the prefab string from
	/// Registrations_Bench, so the two files must agree.
	/// </summary>
	internal static class Registrations_Grimoires
	{
		/// <summary>
		/// Recipes alternate between a shaman armor grimoire and a summons grimoire in each of
		/// three tiers. Tier 1 and grimoire 02 use the first table. Summons 02 and all of tier 3
		/// use the second.
		/// </summary>
		public static void RegisterGrimoires()
		{
			//shaman armor grimoire 
			Item grimoire01 = new Item("rd_armor", "RD_grimoire_01", "assets");
			// The 1 is the minimum station level. Level 1 is the bare table, so no extension is
			// required to craft this item.
			grimoire01.Crafting.Add("RD_necromancer_table", 1); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			grimoire01.RequiredItems.Add("DeerHide", 20); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			grimoire01.RequiredItems.Add("LeatherScraps", 10); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			grimoire01.RequiredItems.Add("Feathers", 15); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			grimoire01.RequiredItems.Add("GreydwarfEye", 10); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			// Only the recipe is exposed to configuration. Server owners can change the station
			// and costs, but not other item data.
			grimoire01.Configurable = Configurability.Recipe;
			// The shader swap has to come after the Item constructor has loaded the prefab from
			// the "assets" folder of the bundle.
			MaterialReplacer.RegisterGameObjectForShaderSwap(grimoire01.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			//buffing armor grimoire
			Item summon_grimoire01 = new Item("rd_armor", "RD_grimoire_summons_01", "assets");
			// The summons grimoires each require a single trophy next to bulk materials. This
			// keeps them tied to defeating a specific creature.
			summon_grimoire01.Crafting.Add("RD_necromancer_table", 1); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			summon_grimoire01.RequiredItems.Add("TrophyAbomination", 1); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			summon_grimoire01.RequiredItems.Add("DeerHide", 20); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			summon_grimoire01.RequiredItems.Add("Iron", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			summon_grimoire01.RequiredItems.Add("Guck", 15); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			summon_grimoire01.Configurable = Configurability.Recipe;
			MaterialReplacer.RegisterGameObjectForShaderSwap(summon_grimoire01.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			//shaman armor grimoire 02
			Item grimoire02 = new Item("rd_armor", "RD_grimoire_02", "assets");
			grimoire02.Crafting.Add("RD_necromancer_table", 1); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			grimoire02.RequiredItems.Add("WolfPelt", 10); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			grimoire02.RequiredItems.Add("WolfFang", 4); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			grimoire02.RequiredItems.Add("Crystal", 5); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			grimoire02.RequiredItems.Add("Resin", 15); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			grimoire02.Configurable = Configurability.Recipe;
			MaterialReplacer.RegisterGameObjectForShaderSwap(grimoire02.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			//buffing armor grimoire 02
			Item summon_grimoire02 = new Item("rd_armor", "RD_grimoire_summons_02", "assets");
			// From here on the recipes need "RD_necromancer_table_02". They stay unavailable until
			// that table has been built.
			summon_grimoire02.Crafting.Add("RD_necromancer_table_02", 1); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			summon_grimoire02.RequiredItems.Add("TrophyGoblinShaman", 1); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			summon_grimoire02.RequiredItems.Add("LoxPelt", 20); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			summon_grimoire02.RequiredItems.Add("BlackMetal", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			summon_grimoire02.RequiredItems.Add("Tar", 15); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			summon_grimoire02.Configurable = Configurability.Recipe;
			MaterialReplacer.RegisterGameObjectForShaderSwap(summon_grimoire02.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			//shaman armor grimoire 03
			Item grimoire03 = new Item("rd_armor", "RD_grimoire_03", "assets");
			// Grimoire 03 moves to the second table even though the shaman line used the first
			// table for tiers 1 and 2.
			grimoire03.Crafting.Add("RD_necromancer_table_02", 1); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			grimoire03.RequiredItems.Add("YmirRemains", 10); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			grimoire03.RequiredItems.Add("DeerHide", 20); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			grimoire03.RequiredItems.Add("BlackCore", 5); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			grimoire03.RequiredItems.Add("Eitr", 15); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			grimoire03.Configurable = Configurability.Recipe;
			MaterialReplacer.RegisterGameObjectForShaderSwap(grimoire03.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			//buffing armor grimoire 03
			Item summon_grimoire03 = new Item("rd_armor", "RD_grimoire_summons_03", "assets");
			// This is the last tier. FlametalNew and CelestialFeather match the top-tier table
			// extension costs in Registrations_Bench.
			summon_grimoire03.Crafting.Add("RD_necromancer_table_02", 1); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			summon_grimoire03.RequiredItems.Add("TrophyCharredMage", 1); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			summon_grimoire03.RequiredItems.Add("AskHide", 10); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			summon_grimoire03.RequiredItems.Add("FlametalNew", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			summon_grimoire03.RequiredItems.Add("CelestialFeather", 5); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			summon_grimoire03.Configurable = Configurability.Recipe;
			MaterialReplacer.RegisterGameObjectForShaderSwap(summon_grimoire03.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
		}
	}
}
