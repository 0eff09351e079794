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
	/// Registers the armor pieces crafted at the RD_necromancer_table stations. Each piece is its
	/// own Item loaded from the "rd_armor" bundle. Nothing here keeps the Item objects once the
	/// method returns; the locals only serve to configure each one.
	/// </summary>
	internal static class Registrations_Armors
	{
		/// <summary>
		/// Builds 28 pieces: chest, helmet, legs and cape for each of seven groups named in the
		/// prefab suffixes (meadows, bforest, swamp, mountain, plains, mistlands, ashlands). Every
		/// piece runs the same five steps. It is built from the bundle, given one station, given
		/// its craft and upgrade lists, given its config flags, and registered for the shader swap.
		/// A new piece that skips a step will not match the rest. Station tiers are as follows.
		/// Meadows and bforest use RD_necromancer_table at level 1, swamp and mountain use the same
		/// table at level 2, and the last three groups use RD_necromancer_table_02 at level 1.
		/// </summary>
		public static void RegisterArmors()
		{
			//meadows basic set
			Item rd_chest_meadows = new Item("rd_armor", "RD_inv_chest_meadows", "assets");
			// Full meadows set to craft: 28 DeerHide and 28 LeatherScraps (10+4+8+6 of each). The
			// chest alone takes 20 items to craft.
			rd_chest_meadows.Crafting.Add("RD_necromancer_table", 1); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			// Requirement names are the game's item prefab names and must be spelled exactly as
			// shown, e.g. FlametalNew and JuteRed further down.
			rd_chest_meadows.RequiredItems.Add("DeerHide", 10); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_meadows.RequiredItems.Add("LeatherScraps", 10); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			// The craft and upgrade lists are kept apart. BoneFragments is in the upgrade list
			// only, for all four meadows pieces. Every meadows piece has the same upgrade list: 2
			// DeerHide, 2 LeatherScraps and 2 BoneFragments, 6 in all.
			rd_chest_meadows.RequiredUpgradeItems.Add("DeerHide", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_meadows.RequiredUpgradeItems.Add("LeatherScraps", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_meadows.RequiredUpgradeItems.Add("BoneFragments", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			// Only the recipe and stats flags are combined, so only those two are made
			// configurable. Every piece below uses the same pair.
			rd_chest_meadows.Configurable = Configurability.Recipe | Configurability.Stats;
			// This must follow the constructor, because Prefab is the object the constructor
			// loaded. Every piece in this method uses the UseUnityShader mode.
			MaterialReplacer.RegisterGameObjectForShaderSwap(rd_chest_meadows.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			// The helmet's craft list totals 8, the cheapest meadows piece; its upgrade list is 6.
			Item rd_helmet_meadows = new Item("rd_armor", "RD_inv_helmet_meadows", "assets");
			rd_helmet_meadows.Crafting.Add("RD_necromancer_table", 1); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			rd_helmet_meadows.RequiredItems.Add("DeerHide", 4); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_meadows.RequiredItems.Add("LeatherScraps", 4); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_meadows.RequiredUpgradeItems.Add("DeerHide", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_meadows.RequiredUpgradeItems.Add("LeatherScraps", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_meadows.RequiredUpgradeItems.Add("BoneFragments", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_meadows.Configurable = Configurability.Recipe | Configurability.Stats;
			MaterialReplacer.RegisterGameObjectForShaderSwap(rd_helmet_meadows.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			// The legs craft for 16, with the same 6-item upgrade list.
			Item rd_legs_meadows = new Item("rd_armor", "RD_inv_legs_meadows", "assets");
			rd_legs_meadows.Crafting.Add("RD_necromancer_table", 1); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			rd_legs_meadows.RequiredItems.Add("DeerHide", 8); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_meadows.RequiredItems.Add("LeatherScraps", 8); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_meadows.RequiredUpgradeItems.Add("DeerHide", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_meadows.RequiredUpgradeItems.Add("LeatherScraps", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_meadows.RequiredUpgradeItems.Add("BoneFragments", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_meadows.Configurable = Configurability.Recipe | Configurability.Stats;
			MaterialReplacer.RegisterGameObjectForShaderSwap(rd_legs_meadows.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			// The cape crafts for 12, with the same three upgrade names as the other meadows
			// pieces.
			Item rd_cape_meadows = new Item("rd_armor", "RD_inv_cape_meadows", "assets");
			rd_cape_meadows.Crafting.Add("RD_necromancer_table", 1); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			rd_cape_meadows.RequiredItems.Add("DeerHide", 6); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_meadows.RequiredItems.Add("LeatherScraps", 6); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_meadows.RequiredUpgradeItems.Add("DeerHide", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_meadows.RequiredUpgradeItems.Add("LeatherScraps", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_meadows.RequiredUpgradeItems.Add("BoneFragments", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_meadows.Configurable = Configurability.Recipe | Configurability.Stats;
			MaterialReplacer.RegisterGameObjectForShaderSwap(rd_cape_meadows.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			// Full bforest set to craft: 14 TrollHide (4+4+4+2), 24 BoneFragments (6+8+6+4) and 17
			// Bronze (5+5+5+2). The helmet crafts for 15 and upgrades for 5.
			Item rd_helmet_bforest = new Item("rd_armor", "RD_inv_helmet_bforest", "assets");
			// Still level 1 of RD_necromancer_table, like the meadows pieces.
			rd_helmet_bforest.Crafting.Add("RD_necromancer_table", 1); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			rd_helmet_bforest.RequiredItems.Add("TrollHide", 4); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_bforest.RequiredItems.Add("BoneFragments", 6); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_bforest.RequiredItems.Add("Bronze", 5); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			// TrollHide is 1 in the upgrade list of all four bforest pieces. Bronze is 2 on every
			// piece except the cape, which asks for 1.
			rd_helmet_bforest.RequiredUpgradeItems.Add("TrollHide", 1); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_bforest.RequiredUpgradeItems.Add("BoneFragments", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_bforest.RequiredUpgradeItems.Add("Bronze", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_bforest.Configurable = Configurability.Recipe | Configurability.Stats;
			MaterialReplacer.RegisterGameObjectForShaderSwap(rd_helmet_bforest.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			// The chest crafts for 17 and upgrades for 6. Only BoneFragments differs from the
			// helmet: 8 against 6 to craft, and 3 against 2 to upgrade.
			Item rd_chest_bforest = new Item("rd_armor", "RD_inv_chest_bforest", "assets");
			rd_chest_bforest.Crafting.Add("RD_necromancer_table", 1); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			rd_chest_bforest.RequiredItems.Add("TrollHide", 4); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_bforest.RequiredItems.Add("BoneFragments", 8); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_bforest.RequiredItems.Add("Bronze", 5); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_bforest.RequiredUpgradeItems.Add("TrollHide", 1); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_bforest.RequiredUpgradeItems.Add("BoneFragments", 3); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_bforest.RequiredUpgradeItems.Add("Bronze", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_bforest.Configurable = Configurability.Recipe | Configurability.Stats;
			MaterialReplacer.RegisterGameObjectForShaderSwap(rd_chest_bforest.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			// The legs craft for 15, like the helmet, but the upgrade list rises to 7 because
			// BoneFragments goes up to 4.
			Item rd_legs_bforest = new Item("rd_armor", "RD_inv_legs_bforest", "assets");
			rd_legs_bforest.Crafting.Add("RD_necromancer_table", 1); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			rd_legs_bforest.RequiredItems.Add("TrollHide", 4); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_bforest.RequiredItems.Add("BoneFragments", 6); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_bforest.RequiredItems.Add("Bronze", 5); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_bforest.RequiredUpgradeItems.Add("TrollHide", 1); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_bforest.RequiredUpgradeItems.Add("BoneFragments", 4); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_bforest.RequiredUpgradeItems.Add("Bronze", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_bforest.Configurable = Configurability.Recipe | Configurability.Stats;
			MaterialReplacer.RegisterGameObjectForShaderSwap(rd_legs_bforest.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			// The cape crafts for 8 and upgrades for 4, about half of each other bforest piece.
			Item rd_cape_bforest = new Item("rd_armor", "RD_inv_cape_bforest", "assets");
			rd_cape_bforest.Crafting.Add("RD_necromancer_table", 1); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			rd_cape_bforest.RequiredItems.Add("TrollHide", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_bforest.RequiredItems.Add("BoneFragments", 4); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_bforest.RequiredItems.Add("Bronze", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_bforest.RequiredUpgradeItems.Add("TrollHide", 1); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_bforest.RequiredUpgradeItems.Add("BoneFragments", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_bforest.RequiredUpgradeItems.Add("Bronze", 1); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_bforest.Configurable = Configurability.Recipe | Configurability.Stats;
			MaterialReplacer.RegisterGameObjectForShaderSwap(rd_cape_bforest.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			// Full swamp set to craft: 34 Iron (10+12+12), 30 ElderBark (10+8+8+4) and 28 Entrails
			// (6+8+8+6). The helmet crafts for 26 and upgrades for 11.
			Item rd_helmet_swamp = new Item("rd_armor", "RD_inv_helmet_swamp", "assets");
			// From here through the mountain pieces the station level is 2. The meadows and
			// bforest pieces need only level 1.
			rd_helmet_swamp.Crafting.Add("RD_necromancer_table", 2); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			rd_helmet_swamp.RequiredItems.Add("Iron", 10); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_swamp.RequiredItems.Add("ElderBark", 10); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_swamp.RequiredItems.Add("Entrails", 6); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_swamp.RequiredUpgradeItems.Add("Iron", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			// The helmet's ElderBark upgrade amount of 6 is above the 4 that the chest and legs
			// ask. Its ElderBark craft amount of 10 is also the highest in the group.
			rd_helmet_swamp.RequiredUpgradeItems.Add("ElderBark", 6); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_swamp.RequiredUpgradeItems.Add("Entrails", 3); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_swamp.Configurable = Configurability.Recipe | Configurability.Stats;
			MaterialReplacer.RegisterGameObjectForShaderSwap(rd_helmet_swamp.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			// The chest crafts for 28 and upgrades for 11.
			Item rd_chest_swamp = new Item("rd_armor", "RD_inv_chest_swamp", "assets");
			rd_chest_swamp.Crafting.Add("RD_necromancer_table", 2); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			rd_chest_swamp.RequiredItems.Add("Iron", 12); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_swamp.RequiredItems.Add("ElderBark", 8); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_swamp.RequiredItems.Add("Entrails", 8); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_swamp.RequiredUpgradeItems.Add("Iron", 3); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_swamp.RequiredUpgradeItems.Add("ElderBark", 4); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_swamp.RequiredUpgradeItems.Add("Entrails", 4); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_swamp.Configurable = Configurability.Recipe | Configurability.Stats;
			MaterialReplacer.RegisterGameObjectForShaderSwap(rd_chest_swamp.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			// The legs list the same amounts as the chest: 28 to craft and 11 to upgrade.
			Item rd_legs_swamp = new Item("rd_armor", "RD_inv_legs_swamp", "assets");
			rd_legs_swamp.Crafting.Add("RD_necromancer_table", 2); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			rd_legs_swamp.RequiredItems.Add("Iron", 12); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_swamp.RequiredItems.Add("ElderBark", 8); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_swamp.RequiredItems.Add("Entrails", 8); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_swamp.RequiredUpgradeItems.Add("Iron", 3); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_swamp.RequiredUpgradeItems.Add("ElderBark", 4); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_swamp.RequiredUpgradeItems.Add("Entrails", 4); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_swamp.Configurable = Configurability.Recipe | Configurability.Stats;
			MaterialReplacer.RegisterGameObjectForShaderSwap(rd_legs_swamp.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			// The cape has no Iron in either list. It crafts for 10 and upgrades for 4.
			Item rd_cape_swamp = new Item("rd_armor", "RD_inv_cape_swamp", "assets");
			rd_cape_swamp.Crafting.Add("RD_necromancer_table", 2); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			rd_cape_swamp.RequiredItems.Add("ElderBark", 4); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_swamp.RequiredItems.Add("Entrails", 6); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_swamp.RequiredUpgradeItems.Add("ElderBark", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_swamp.RequiredUpgradeItems.Add("Entrails", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_swamp.Configurable = Configurability.Recipe | Configurability.Stats;
			MaterialReplacer.RegisterGameObjectForShaderSwap(rd_cape_swamp.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			// Full mountain set to craft: 48 WolfPelt (10+14+12+12), 48 Silver (18+24+6), 28
			// DeerHide (12+16), 12 FreezeGland (6+6), 6 WolfClaw, 6 TrollHide and 3 WolfFang. The
			// helmet crafts for 25 and upgrades for 12.
			Item rd_helmet_mountain = new Item("rd_armor", "RD_inv_helmet_mountain", "assets");
			rd_helmet_mountain.Crafting.Add("RD_necromancer_table", 2); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			// WolfFang is in the craft list only; the helmet's upgrade list has no WolfFang entry.
			rd_helmet_mountain.RequiredItems.Add("WolfFang", 3); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_mountain.RequiredItems.Add("WolfPelt", 10); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_mountain.RequiredItems.Add("FreezeGland", 6); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			// TrollHide appears only on the helmet in this group, where the chest and legs ask for
			// DeerHide instead.
			rd_helmet_mountain.RequiredItems.Add("TrollHide", 6); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_mountain.RequiredUpgradeItems.Add("WolfPelt", 6); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_mountain.RequiredUpgradeItems.Add("FreezeGland", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_mountain.RequiredUpgradeItems.Add("TrollHide", 4); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_mountain.Configurable = Configurability.Recipe | Configurability.Stats;
			MaterialReplacer.RegisterGameObjectForShaderSwap(rd_helmet_mountain.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			// The chest crafts for 47 and upgrades for 20.
			Item rd_chest_mountain = new Item("rd_armor", "RD_inv_chest_mountain", "assets");
			rd_chest_mountain.Crafting.Add("RD_necromancer_table", 2); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			// WolfClaw is craft-only, here and on the legs.
			rd_chest_mountain.RequiredItems.Add("WolfClaw", 3); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_mountain.RequiredItems.Add("WolfPelt", 14); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_mountain.RequiredItems.Add("Silver", 18); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_mountain.RequiredItems.Add("DeerHide", 12); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_mountain.RequiredUpgradeItems.Add("WolfPelt", 6); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_mountain.RequiredUpgradeItems.Add("Silver", 8); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_mountain.RequiredUpgradeItems.Add("DeerHide", 6); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_mountain.Configurable = Configurability.Recipe | Configurability.Stats;
			MaterialReplacer.RegisterGameObjectForShaderSwap(rd_chest_mountain.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			// The legs craft for 55 and upgrade for 26, making them the costliest mountain piece.
			Item rd_legs_mountain = new Item("rd_armor", "RD_inv_legs_mountain", "assets");
			rd_legs_mountain.Crafting.Add("RD_necromancer_table", 2); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			rd_legs_mountain.RequiredItems.Add("WolfClaw", 3); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_mountain.RequiredItems.Add("WolfPelt", 12); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_mountain.RequiredItems.Add("Silver", 24); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_mountain.RequiredItems.Add("DeerHide", 16); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_mountain.RequiredUpgradeItems.Add("WolfPelt", 6); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_mountain.RequiredUpgradeItems.Add("Silver", 12); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_mountain.RequiredUpgradeItems.Add("DeerHide", 8); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_mountain.Configurable = Configurability.Recipe | Configurability.Stats;
			MaterialReplacer.RegisterGameObjectForShaderSwap(rd_legs_mountain.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			// The cape crafts for 24 and upgrades for 12. FreezeGland is in both of its lists, as
			// on the helmet.
			Item rd_cape_mountain = new Item("rd_armor", "RD_inv_cape_mountain", "assets");
			rd_cape_mountain.Crafting.Add("RD_necromancer_table", 2); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			rd_cape_mountain.RequiredItems.Add("WolfPelt", 12); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_mountain.RequiredItems.Add("Silver", 6); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_mountain.RequiredItems.Add("FreezeGland", 6); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_mountain.RequiredUpgradeItems.Add("WolfPelt", 6); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_mountain.RequiredUpgradeItems.Add("Silver", 4); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_mountain.RequiredUpgradeItems.Add("FreezeGland", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_mountain.Configurable = Configurability.Recipe | Configurability.Stats;
			MaterialReplacer.RegisterGameObjectForShaderSwap(rd_cape_mountain.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			// Full plains set to craft: 72 BlackMetal (16+24+24+8), 38 LoxPelt (8+12+12+6), 38
			// LinenThread (6+12+12+8) and 14 JuteRed (4+4+4+2). The helmet crafts for 34 and
			// upgrades for 17.
			Item rd_helmet_plains = new Item("rd_armor", "RD_inv_helmet_plains", "assets");
			// From here on the station is RD_necromancer_table_02 at level 1. The same station
			// serves the mistlands and ashlands pieces.
			rd_helmet_plains.Crafting.Add("RD_necromancer_table_02", 1); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			rd_helmet_plains.RequiredItems.Add("BlackMetal", 16); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_plains.RequiredItems.Add("LoxPelt", 8); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_plains.RequiredItems.Add("LinenThread", 6); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_plains.RequiredItems.Add("JuteRed", 4); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			// On the helmet each upgrade amount is exactly half the craft amount: 16 to 8, 8 to 4,
			// 6 to 3 and 4 to 2.
			rd_helmet_plains.RequiredUpgradeItems.Add("BlackMetal", 8); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_plains.RequiredUpgradeItems.Add("LoxPelt", 4); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_plains.RequiredUpgradeItems.Add("LinenThread", 3); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_plains.RequiredUpgradeItems.Add("JuteRed", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_plains.Configurable = Configurability.Recipe | Configurability.Stats;
			MaterialReplacer.RegisterGameObjectForShaderSwap(rd_helmet_plains.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			// The chest crafts for 52 and upgrades for 26, again half for each name.
			Item rd_chest_plains = new Item("rd_armor", "RD_inv_chest_plains", "assets");
			rd_chest_plains.Crafting.Add("RD_necromancer_table_02", 1); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			rd_chest_plains.RequiredItems.Add("BlackMetal", 24); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_plains.RequiredItems.Add("LoxPelt", 12); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_plains.RequiredItems.Add("LinenThread", 12); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_plains.RequiredItems.Add("JuteRed", 4); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_plains.RequiredUpgradeItems.Add("BlackMetal", 12); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_plains.RequiredUpgradeItems.Add("LoxPelt", 6); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_plains.RequiredUpgradeItems.Add("LinenThread", 6); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_plains.RequiredUpgradeItems.Add("JuteRed", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_plains.Configurable = Configurability.Recipe | Configurability.Stats;
			MaterialReplacer.RegisterGameObjectForShaderSwap(rd_chest_plains.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			// The legs match the chest: 52 to craft and 26 to upgrade.
			Item rd_legs_plains = new Item("rd_armor", "RD_inv_legs_plains", "assets");
			rd_legs_plains.Crafting.Add("RD_necromancer_table_02", 1); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			rd_legs_plains.RequiredItems.Add("BlackMetal", 24); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_plains.RequiredItems.Add("LoxPelt", 12); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_plains.RequiredItems.Add("LinenThread", 12); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_plains.RequiredItems.Add("JuteRed", 4); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_plains.RequiredUpgradeItems.Add("BlackMetal", 12); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_plains.RequiredUpgradeItems.Add("LoxPelt", 6); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_plains.RequiredUpgradeItems.Add("LinenThread", 6); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_plains.RequiredUpgradeItems.Add("JuteRed", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_plains.Configurable = Configurability.Recipe | Configurability.Stats;
			MaterialReplacer.RegisterGameObjectForShaderSwap(rd_legs_plains.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			// The cape crafts for 24 and upgrades for 11. LoxPelt breaks the halving here, with 6
			// to craft but 2 to upgrade.
			Item rd_cape_plains = new Item("rd_armor", "RD_inv_cape_plains", "assets");
			rd_cape_plains.Crafting.Add("RD_necromancer_table_02", 1); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			rd_cape_plains.RequiredItems.Add("BlackMetal", 8); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_plains.RequiredItems.Add("LoxPelt", 6); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_plains.RequiredItems.Add("LinenThread", 8); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_plains.RequiredItems.Add("JuteRed", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_plains.RequiredUpgradeItems.Add("BlackMetal", 4); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_plains.RequiredUpgradeItems.Add("LoxPelt", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_plains.RequiredUpgradeItems.Add("LinenThread", 4); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_plains.RequiredUpgradeItems.Add("JuteRed", 1); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_plains.Configurable = Configurability.Recipe | Configurability.Stats;
			MaterialReplacer.RegisterGameObjectForShaderSwap(rd_cape_plains.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			// Full mistlands set to craft: 70 Eitr (14+22+22+12), 56 ScaleHide (12+18+18+8), 48
			// Carapace (8+16+16+8), 18 Mandible (8+8+2) and 16 LinenThread. The helmet crafts for
			// 50 and upgrades for 18.
			Item rd_helmet_mistlands = new Item("rd_armor", "RD_inv_helmet_mistlands", "assets");
			rd_helmet_mistlands.Crafting.Add("RD_necromancer_table_02", 1); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			// LinenThread is craft-only and appears on this mistlands piece alone.
			rd_helmet_mistlands.RequiredItems.Add("LinenThread", 16); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_mistlands.RequiredItems.Add("ScaleHide", 12); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_mistlands.RequiredItems.Add("Carapace", 8); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_mistlands.RequiredItems.Add("Eitr", 14); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_mistlands.RequiredUpgradeItems.Add("ScaleHide", 6); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_mistlands.RequiredUpgradeItems.Add("Carapace", 4); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			// The Eitr upgrade amount of 8 is above half its craft amount of 14, unlike ScaleHide
			// and Carapace, which halve exactly.
			rd_helmet_mistlands.RequiredUpgradeItems.Add("Eitr", 8); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_mistlands.Configurable = Configurability.Recipe | Configurability.Stats;
			MaterialReplacer.RegisterGameObjectForShaderSwap(rd_helmet_mistlands.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			// The chest crafts for 64 and upgrades for 28. Each name in both lists upgrades at
			// exactly half: 18 to 9, 16 to 8 and 22 to 11.
			Item rd_chest_mistlands = new Item("rd_armor", "RD_inv_chest_mistlands", "assets");
			rd_chest_mistlands.Crafting.Add("RD_necromancer_table_02", 1); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			// Mandible is craft-only on the chest, the legs and the cape.
			rd_chest_mistlands.RequiredItems.Add("Mandible", 8); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_mistlands.RequiredItems.Add("ScaleHide", 18); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_mistlands.RequiredItems.Add("Carapace", 16); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_mistlands.RequiredItems.Add("Eitr", 22); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_mistlands.RequiredUpgradeItems.Add("ScaleHide", 9); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_mistlands.RequiredUpgradeItems.Add("Carapace", 8); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_mistlands.RequiredUpgradeItems.Add("Eitr", 11); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_mistlands.Configurable = Configurability.Recipe | Configurability.Stats;
			MaterialReplacer.RegisterGameObjectForShaderSwap(rd_chest_mistlands.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			// The legs match the chest: 64 to craft and 28 to upgrade.
			Item rd_legs_mistlands = new Item("rd_armor", "RD_inv_legs_mistlands", "assets");
			rd_legs_mistlands.Crafting.Add("RD_necromancer_table_02", 1); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			rd_legs_mistlands.RequiredItems.Add("Mandible", 8); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_mistlands.RequiredItems.Add("ScaleHide", 18); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_mistlands.RequiredItems.Add("Carapace", 16); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_mistlands.RequiredItems.Add("Eitr", 22); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_mistlands.RequiredUpgradeItems.Add("ScaleHide", 9); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_mistlands.RequiredUpgradeItems.Add("Carapace", 8); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_mistlands.RequiredUpgradeItems.Add("Eitr", 11); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_mistlands.Configurable = Configurability.Recipe | Configurability.Stats;
			MaterialReplacer.RegisterGameObjectForShaderSwap(rd_legs_mistlands.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			// The cape crafts for 30 and upgrades for 14. ScaleHide, Carapace and Eitr halve, and
			// its 2 Mandible are craft-only.
			Item rd_cape_mistlands = new Item("rd_armor", "RD_inv_cape_mistlands", "assets");
			rd_cape_mistlands.Crafting.Add("RD_necromancer_table_02", 1); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			rd_cape_mistlands.RequiredItems.Add("Mandible", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_mistlands.RequiredItems.Add("ScaleHide", 8); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_mistlands.RequiredItems.Add("Carapace", 8); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_mistlands.RequiredItems.Add("Eitr", 12); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_mistlands.RequiredUpgradeItems.Add("ScaleHide", 4); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_mistlands.RequiredUpgradeItems.Add("Carapace", 4); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_mistlands.RequiredUpgradeItems.Add("Eitr", 6); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_mistlands.Configurable = Configurability.Recipe | Configurability.Stats;
			MaterialReplacer.RegisterGameObjectForShaderSwap(rd_cape_mistlands.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			// Full ashlands set to craft: 4 GemstoneRed, 70 AskHide (8+28+28+6), 72 FlametalNew
			// (8+26+26+12), 32 CharredBone (16+16) and 10 CelestialFeather (4+6). The helmet
			// crafts for 21 and upgrades for 10, each name halving.
			Item rd_helmet_ashlands = new Item("rd_armor", "RD_inv_helmet_ashlands", "assets");
			rd_helmet_ashlands.Crafting.Add("RD_necromancer_table_02", 1); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			// Each ashlands piece needs one GemstoneRed, and it is craft-only on all four.
			rd_helmet_ashlands.RequiredItems.Add("GemstoneRed", 1); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_ashlands.RequiredItems.Add("AskHide", 8); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_ashlands.RequiredItems.Add("CelestialFeather", 4); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_ashlands.RequiredItems.Add("FlametalNew", 8); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_ashlands.RequiredUpgradeItems.Add("AskHide", 4); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_ashlands.RequiredUpgradeItems.Add("CelestialFeather", 2); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_ashlands.RequiredUpgradeItems.Add("FlametalNew", 4); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_helmet_ashlands.Configurable = Configurability.Recipe | Configurability.Stats;
			MaterialReplacer.RegisterGameObjectForShaderSwap(rd_helmet_ashlands.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			// The chest crafts for 71 and upgrades for 36. CharredBone takes the place of
			// CelestialFeather on the chest and legs.
			Item rd_chest_ashlands = new Item("rd_armor", "RD_inv_chest_ashlands", "assets");
			rd_chest_ashlands.Crafting.Add("RD_necromancer_table_02", 1); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			rd_chest_ashlands.RequiredItems.Add("GemstoneRed", 1); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_ashlands.RequiredItems.Add("AskHide", 28); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_ashlands.RequiredItems.Add("CharredBone", 16); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_ashlands.RequiredItems.Add("FlametalNew", 26); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_ashlands.RequiredUpgradeItems.Add("AskHide", 14); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_ashlands.RequiredUpgradeItems.Add("CharredBone", 8); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			// The FlametalNew upgrade amount of 14 is above half of 26, while AskHide and
			// CharredBone halve exactly.
			rd_chest_ashlands.RequiredUpgradeItems.Add("FlametalNew", 14); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_chest_ashlands.Configurable = Configurability.Recipe | Configurability.Stats;
			MaterialReplacer.RegisterGameObjectForShaderSwap(rd_chest_ashlands.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			// The legs match the chest: 71 to craft and 36 to upgrade.
			Item rd_legs_ashlands = new Item("rd_armor", "RD_inv_legs_ashlands", "assets");
			rd_legs_ashlands.Crafting.Add("RD_necromancer_table_02", 1); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			rd_legs_ashlands.RequiredItems.Add("GemstoneRed", 1); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_ashlands.RequiredItems.Add("AskHide", 28); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_ashlands.RequiredItems.Add("CharredBone", 16); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_ashlands.RequiredItems.Add("FlametalNew", 26); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_ashlands.RequiredUpgradeItems.Add("AskHide", 14); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_ashlands.RequiredUpgradeItems.Add("CharredBone", 8); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_ashlands.RequiredUpgradeItems.Add("FlametalNew", 14); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_legs_ashlands.Configurable = Configurability.Recipe | Configurability.Stats;
			MaterialReplacer.RegisterGameObjectForShaderSwap(rd_legs_ashlands.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
			// The cape crafts for 25 and upgrades for 13.
			Item rd_cape_ashlands = new Item("rd_armor", "RD_inv_cape_ashlands", "assets");
			rd_cape_ashlands.Crafting.Add("RD_necromancer_table_02", 1); // Adds a recipe to a crafting station. The first parameter is the item or crafting station prefab name, the second parameter is the crafting station required. Leave empty or null for hand crafting.
			rd_cape_ashlands.RequiredItems.Add("GemstoneRed", 1); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_ashlands.RequiredItems.Add("AskHide", 6); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_ashlands.RequiredItems.Add("CelestialFeather", 6); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_ashlands.RequiredItems.Add("FlametalNew", 12); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_ashlands.RequiredUpgradeItems.Add("AskHide", 3); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			// CelestialFeather upgrades at 4 against 6 to craft. Outside FlametalNew on the chest
			// and legs, it is the only ashlands upgrade amount above half.
			rd_cape_ashlands.RequiredUpgradeItems.Add("CelestialFeather", 4); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_ashlands.RequiredUpgradeItems.Add("FlametalNew", 6); // Adds a requirement to upgrade/craft the item. The first parameter is the name of the required item, the second is the amount of the item required.
			rd_cape_ashlands.Configurable = Configurability.Recipe | Configurability.Stats;
			MaterialReplacer.RegisterGameObjectForShaderSwap(rd_cape_ashlands.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
		}
	}
}
