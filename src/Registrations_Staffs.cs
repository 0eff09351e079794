/*
 * Registers seven craftable staffs from the rd_armor asset bundle with ItemManager. Each follows
 * the same sequence: create the Item with recipe and stats exposed to configuration, name its
 * crafting station and level, list the first-craft cost and a separate upgrade cost, then queue
 * its prefab for PieceManager's shader swap. The first four use RD_necromancer_table (meadows at
 * level 1, the rest at level 2) and the last three use RD_necromancer_table_02 at level 1. The
 * Item objects are not kept after the method returns.
 */
using ItemManager;

namespace Vikings_Summoner
{
    internal static class Registrations_Staffs
    {
        public static void RegisterStaffs()
        {
            // The prefab name string, not the variable name, is what is looked up in the bundle,
            // and "assets" is the folder argument passed to the Item constructor.
            var RD_inv_staff_meadows = new Item("rd_armor", "RD_inv_staff_meadows", "assets")
            {
                Configurable = Configurability.Recipe | Configurability.Stats,
            };
            // The second argument is the station level required; 1 is the lowest level used in
            // this file.
            RD_inv_staff_meadows.Crafting.Add("RD_necromancer_table", 1);
            // The boar trophy is a craft-only input and does not appear among the upgrade items.
            RD_inv_staff_meadows.RequiredItems.Add("TrophyBoar", 1);
            RD_inv_staff_meadows.RequiredItems.Add("Wood", 16);
            RD_inv_staff_meadows.RequiredItems.Add("GreydwarfEye", 10);
            RD_inv_staff_meadows.RequiredItems.Add("Flint", 10);
            // Upgrade costs are listed apart from the craft cost and are not a fixed fraction of
            // it: Wood 16 becomes 8, but GreydwarfEye and Flint 10 become 4.
            RD_inv_staff_meadows.RequiredUpgradeItems.Add("Wood", 8);
            RD_inv_staff_meadows.RequiredUpgradeItems.Add("GreydwarfEye", 4);
            RD_inv_staff_meadows.RequiredUpgradeItems.Add("Flint", 4);
            // This reads Prefab from the Item constructed above, so it has to follow that
            // constructor.
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(RD_inv_staff_meadows.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var RD_inv_staff_bforest = new Item("rd_armor", "RD_inv_staff_bforest", "assets")
            {
                Configurable = Configurability.Recipe | Configurability.Stats,
            };
            // Level 2 of the same station, one step above the meadows staff.
            RD_inv_staff_bforest.Crafting.Add("RD_necromancer_table", 2);
            RD_inv_staff_bforest.RequiredItems.Add("TrophySkeleton", 1);
            RD_inv_staff_bforest.RequiredItems.Add("RoundLog", 12);
            RD_inv_staff_bforest.RequiredItems.Add("SurtlingCore", 5);
            RD_inv_staff_bforest.RequiredItems.Add("Bronze", 6);
            RD_inv_staff_bforest.RequiredUpgradeItems.Add("RoundLog", 8);
            RD_inv_staff_bforest.RequiredUpgradeItems.Add("SurtlingCore", 5);
            // SurtlingCore costs 5 for both craft and upgrade, while RoundLog drops from 12 to 8
            // and Bronze from 6 to 2.
            RD_inv_staff_bforest.RequiredUpgradeItems.Add("Bronze", 2);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(RD_inv_staff_bforest.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var RD_inv_staff_swamp = new Item("rd_armor", "RD_inv_staff_swamp", "assets")
            {
                Configurable = Configurability.Recipe | Configurability.Stats,
            };
            RD_inv_staff_swamp.Crafting.Add("RD_necromancer_table", 2);
            RD_inv_staff_swamp.RequiredItems.Add("YmirRemains", 5);
            RD_inv_staff_swamp.RequiredItems.Add("Guck", 16);
            RD_inv_staff_swamp.RequiredItems.Add("Iron", 20);
            RD_inv_staff_swamp.RequiredItems.Add("ElderBark", 14);
            RD_inv_staff_swamp.RequiredUpgradeItems.Add("Guck", 8);
            RD_inv_staff_swamp.RequiredUpgradeItems.Add("Iron", 10);
            // The upgrade list adds TrophySkeleton, which is not in this staff's craft cost, while
            // YmirRemains and ElderBark are craft-only, so an upgrade can need an item the first
            // craft did not.
            RD_inv_staff_swamp.RequiredUpgradeItems.Add("TrophySkeleton", 6);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(RD_inv_staff_swamp.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var RD_inv_staff_mountain = new Item("rd_armor", "RD_inv_staff_mountain", "assets")
            {
                Configurable = Configurability.Recipe | Configurability.Stats,
            };
            // Same station and level as the black forest and swamp staffs.
            RD_inv_staff_mountain.Crafting.Add("RD_necromancer_table", 2);
            RD_inv_staff_mountain.RequiredItems.Add("DragonEgg", 1);
            RD_inv_staff_mountain.RequiredItems.Add("ElderBark", 22);
            RD_inv_staff_mountain.RequiredItems.Add("FreezeGland", 16);
            RD_inv_staff_mountain.RequiredItems.Add("Silver", 14);
            // ElderBark 22 to 11 and FreezeGland 16 to 8 are halved, but Silver goes from 14 to 8.
            RD_inv_staff_mountain.RequiredUpgradeItems.Add("ElderBark", 11);
            RD_inv_staff_mountain.RequiredUpgradeItems.Add("FreezeGland", 8);
            RD_inv_staff_mountain.RequiredUpgradeItems.Add("Silver", 8);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(RD_inv_staff_mountain.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var RD_inv_staff_plains = new Item("rd_armor", "RD_inv_staff_plains", "assets")
            {
                Configurable = Configurability.Recipe | Configurability.Stats,
            };
            // The plains staff is the first to need RD_necromancer_table_02, at level 1.
            RD_inv_staff_plains.Crafting.Add("RD_necromancer_table_02", 1);
            RD_inv_staff_plains.RequiredItems.Add("GoblinTotem", 2);
            RD_inv_staff_plains.RequiredItems.Add("LoxPelt", 22);
            RD_inv_staff_plains.RequiredItems.Add("RoundLog", 16);
            RD_inv_staff_plains.RequiredItems.Add("BlackMetal", 20);
            RD_inv_staff_plains.RequiredUpgradeItems.Add("LoxPelt", 11);
            RD_inv_staff_plains.RequiredUpgradeItems.Add("RoundLog", 8);
            RD_inv_staff_plains.RequiredUpgradeItems.Add("BlackMetal", 8);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(RD_inv_staff_plains.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var RD_inv_staff_mistlands = new Item("rd_armor", "RD_inv_staff_mistlands", "assets")
            {
                Configurable = Configurability.Recipe | Configurability.Stats,
            };
            // Same second station and level as the plains and ashlands staffs.
            RD_inv_staff_mistlands.Crafting.Add("RD_necromancer_table_02", 1);
            RD_inv_staff_mistlands.RequiredItems.Add("BlackCore", 2);
            RD_inv_staff_mistlands.RequiredItems.Add("YggdrasilWood", 22);
            RD_inv_staff_mistlands.RequiredItems.Add("Eitr", 14);
            RD_inv_staff_mistlands.RequiredItems.Add("GiantBloodSack", 4);
            RD_inv_staff_mistlands.RequiredUpgradeItems.Add("YggdrasilWood", 11);
            RD_inv_staff_mistlands.RequiredUpgradeItems.Add("Eitr", 6);
            // GiantBloodSack needs 4 to craft but only 1 to upgrade.
            RD_inv_staff_mistlands.RequiredUpgradeItems.Add("GiantBloodSack", 1);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(RD_inv_staff_mistlands.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var RD_inv_staff_ashlands = new Item("rd_armor", "RD_inv_staff_ashlands", "assets")
            {
                Configurable = Configurability.Recipe | Configurability.Stats,
            };
            RD_inv_staff_ashlands.Crafting.Add("RD_necromancer_table_02", 1);
            RD_inv_staff_ashlands.RequiredItems.Add("ShieldCore", 2);
            RD_inv_staff_ashlands.RequiredItems.Add("YggdrasilWood", 24);
            // FlametalNew costs 12 to craft and 6 to upgrade, matching CharredBone.
            RD_inv_staff_ashlands.RequiredItems.Add("FlametalNew", 12);
            RD_inv_staff_ashlands.RequiredItems.Add("CharredBone", 12);
            RD_inv_staff_ashlands.RequiredUpgradeItems.Add("YggdrasilWood", 11);
            RD_inv_staff_ashlands.RequiredUpgradeItems.Add("FlametalNew", 6);
            RD_inv_staff_ashlands.RequiredUpgradeItems.Add("CharredBone", 6);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(RD_inv_staff_ashlands.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
        }
    }
}
