using BepInEx;
using UnityEngine;

namespace Vikings_Summoner
{
    internal static class SummonerWorkBench
    {
        public static void Register()
        {
            PieceManager.BuildPiece table = new PieceManager.BuildPiece("rd_armor", "RD_necromancer_table", "assets");
            table.Crafting.Set(PieceManager.CraftingTable.Workbench);
            table.Category.Set("Summoner Mastery");
            table.SpecialProperties.AdminOnly = false;

            table.RequiredItems.Add("Resin", 10, true);
            table.RequiredItems.Add("Wood", 20, true);
            table.RequiredItems.Add("DeerHide", 10, true);

            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(table.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            PieceManager.BuildPiece tableX = new PieceManager.BuildPiece("rd_armor", "RD_necromancer_table_ext_01", "assets");
            tableX.Crafting.Set(PieceManager.CraftingTable.Workbench);
            tableX.Category.Set("Summoner Mastery");
            tableX.SpecialProperties.AdminOnly = false;

            tableX.RequiredItems.Add("GreydwarfEye", 10, true);
            tableX.RequiredItems.Add("Wood", 10, true);
            tableX.RequiredItems.Add("DeerHide", 5, true);

            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(tableX.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            PieceManager.BuildPiece tableX2 = new PieceManager.BuildPiece("rd_armor", "RD_necromancer_table_ext_02", "assets");
            tableX2.Crafting.Set(PieceManager.CraftingTable.Workbench);
            tableX2.Category.Set("Summoner Mastery");
            tableX2.SpecialProperties.AdminOnly = false;

            tableX2.RequiredItems.Add("Bronze", 10, true);
            tableX2.RequiredItems.Add("FineWood", 10, true);
            tableX2.RequiredItems.Add("Feathers", 5, true);

            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(tableX2.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            PieceManager.BuildPiece tableX3 = new PieceManager.BuildPiece("rd_armor", "RD_necromancer_table_ext_03", "assets");
            tableX3.Crafting.Set(PieceManager.CraftingTable.Workbench);
            tableX3.Category.Set("Summoner Mastery");
            tableX3.SpecialProperties.AdminOnly = false;

            tableX3.RequiredItems.Add("Iron", 10, true);
            tableX3.RequiredItems.Add("ElderBark", 15, true);
            tableX3.RequiredItems.Add("Entrails", 10, true);

            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(tableX3.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            PieceManager.BuildPiece tableX4 = new PieceManager.BuildPiece("rd_armor", "RD_necromancer_table_ext_04", "assets");
            tableX4.Crafting.Set(PieceManager.CraftingTable.Workbench);
            tableX4.Category.Set("Summoner Mastery");
            tableX4.SpecialProperties.AdminOnly = false;

            tableX4.RequiredItems.Add("Silver", 10, true);
            tableX4.RequiredItems.Add("FineWood", 10, true);
            tableX4.RequiredItems.Add("FreezeGland", 6, true);

            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(tableX4.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            PieceManager.BuildPiece table_x = new PieceManager.BuildPiece("rd_armor", "RD_necromancer_table_02", "assets");
            table_x.Crafting.Set(PieceManager.CraftingTable.Workbench);
            table_x.Category.Set("Summoner Mastery");
            table_x.SpecialProperties.AdminOnly = false;

            table_x.RequiredItems.Add("BlackMetal", 20, true);
            table_x.RequiredItems.Add("FineWood", 20, true);
            table_x.RequiredItems.Add("GoblinTotem", 2, true);

            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(table_x.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            PieceManager.BuildPiece table_x2 = new PieceManager.BuildPiece("rd_armor", "RD_necromancer_table_02_ext_01", "assets");
            table_x2.Crafting.Set(PieceManager.CraftingTable.Workbench);
            table_x2.Category.Set("Summoner Mastery");
            table_x2.SpecialProperties.AdminOnly = false;

            table_x2.RequiredItems.Add("BlackMetal", 10, true);
            table_x2.RequiredItems.Add("FineWood", 10, true);
            table_x2.RequiredItems.Add("GoblinTotem", 1, true);

            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(table_x2.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            PieceManager.BuildPiece table_x3 = new PieceManager.BuildPiece("rd_armor", "RD_necromancer_table_02_ext_02", "assets");
            table_x3.Crafting.Set(PieceManager.CraftingTable.Workbench);
            table_x3.Category.Set("Summoner Mastery");
            table_x3.SpecialProperties.AdminOnly = false;

            table_x3.RequiredItems.Add("Eitr", 10, true);
            table_x3.RequiredItems.Add("FineWood", 10, true);
            table_x3.RequiredItems.Add("BlackCore", 1, true);

            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(table_x3.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            PieceManager.BuildPiece table_x4 = new PieceManager.BuildPiece("rd_armor", "RD_necromancer_table_02_ext_03", "assets");
            table_x4.Crafting.Set(PieceManager.CraftingTable.Workbench);
            table_x4.Category.Set("Summoner Mastery");
            table_x4.SpecialProperties.AdminOnly = false;


            table_x4.RequiredItems.Add("Eitr", 8, true);
            table_x4.RequiredItems.Add("Blackwood", 10, true);
            table_x4.RequiredItems.Add("FlametalNew", 10, true);

            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(table_x4.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
        }

    }
}
