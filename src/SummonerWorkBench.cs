/*
 * Registers nine workbench-crafted build pieces from the "rd_armor" asset bundle: the first table
 * with four extensions, and a second table with three extensions. Every piece goes through the
 * same sequence: load the prefab, require a Workbench, file it under the "Summoner Mastery"
 * category, allow non-admins to build it, add three recipe items, and register the prefab for a
 * shader swap. Only the prefab names and recipes differ, and each block is independent of the
 * others.
 */
using BepInEx;
using UnityEngine;

namespace Vikings_Summoner
{
    /// <summary>
    /// Has no fields, so it keeps no state between calls. Each local only holds a BuildPiece while
    /// its setup calls run.
    /// </summary>
    internal static class SummonerWorkBench
    {
        public static void Register()
        {
            // Arguments are asset bundle name, prefab name inside it, and the folder the bundle is
            // loaded from. A new piece needs a prefab with a matching name in that bundle.
            PieceManager.BuildPiece table = new PieceManager.BuildPiece("rd_armor", "RD_necromancer_table", "assets");
            // Building the piece requires a Workbench in range.
            table.Crafting.Set(PieceManager.CraftingTable.Workbench);
            // All nine pieces share this category string, so they appear together under one build
            // tab. A typo here would create a separate tab.
            table.Category.Set("Summoner Mastery");
            // With AdminOnly false, any player can place the piece, not just admins.
            table.SpecialProperties.AdminOnly = false;

            // The third argument marks the material as recoverable, so deconstructing the piece
            // returns it.
            table.RequiredItems.Add("Resin", 10, true);
            table.RequiredItems.Add("Wood", 20, true);
            table.RequiredItems.Add("DeerHide", 10, true);

            // Each piece's prefab is registered with the UseUnityShader mode right after its
            // recipe. A new piece added here should repeat this call like the others.
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(table.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            // The four extension pieces of the first table follow the same pattern. Only their
            // prefab names and recipe items differ.
            PieceManager.BuildPiece tableExt1 = new PieceManager.BuildPiece("rd_armor", "RD_necromancer_table_ext_01", "assets");
            tableExt1.Crafting.Set(PieceManager.CraftingTable.Workbench);
            tableExt1.Category.Set("Summoner Mastery");
            tableExt1.SpecialProperties.AdminOnly = false;

            tableExt1.RequiredItems.Add("GreydwarfEye", 10, true);
            tableExt1.RequiredItems.Add("Wood", 10, true);
            tableExt1.RequiredItems.Add("DeerHide", 5, true);

            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(tableExt1.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            PieceManager.BuildPiece tableExt2 = new PieceManager.BuildPiece("rd_armor", "RD_necromancer_table_ext_02", "assets");
            tableExt2.Crafting.Set(PieceManager.CraftingTable.Workbench);
            tableExt2.Category.Set("Summoner Mastery");
            tableExt2.SpecialProperties.AdminOnly = false;

            tableExt2.RequiredItems.Add("Bronze", 10, true);
            tableExt2.RequiredItems.Add("FineWood", 10, true);
            tableExt2.RequiredItems.Add("Feathers", 5, true);

            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(tableExt2.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            PieceManager.BuildPiece tableExt3 = new PieceManager.BuildPiece("rd_armor", "RD_necromancer_table_ext_03", "assets");
            tableExt3.Crafting.Set(PieceManager.CraftingTable.Workbench);
            tableExt3.Category.Set("Summoner Mastery");
            tableExt3.SpecialProperties.AdminOnly = false;

            tableExt3.RequiredItems.Add("Iron", 10, true);
            tableExt3.RequiredItems.Add("ElderBark", 15, true);
            tableExt3.RequiredItems.Add("Entrails", 10, true);

            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(tableExt3.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            PieceManager.BuildPiece tableExt4 = new PieceManager.BuildPiece("rd_armor", "RD_necromancer_table_ext_04", "assets");
            tableExt4.Crafting.Set(PieceManager.CraftingTable.Workbench);
            tableExt4.Category.Set("Summoner Mastery");
            tableExt4.SpecialProperties.AdminOnly = false;

            tableExt4.RequiredItems.Add("Silver", 10, true);
            tableExt4.RequiredItems.Add("FineWood", 10, true);
            tableExt4.RequiredItems.Add("FreezeGland", 6, true);

            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(tableExt4.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            // The second table is its own piece with its own recipe. Its three extensions below
            // repeat the same steps.
            PieceManager.BuildPiece table2 = new PieceManager.BuildPiece("rd_armor", "RD_necromancer_table_02", "assets");
            table2.Crafting.Set(PieceManager.CraftingTable.Workbench);
            table2.Category.Set("Summoner Mastery");
            table2.SpecialProperties.AdminOnly = false;

            table2.RequiredItems.Add("BlackMetal", 20, true);
            table2.RequiredItems.Add("FineWood", 20, true);
            table2.RequiredItems.Add("GoblinTotem", 2, true);

            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(table2.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            PieceManager.BuildPiece table2Ext1 = new PieceManager.BuildPiece("rd_armor", "RD_necromancer_table_02_ext_01", "assets");
            table2Ext1.Crafting.Set(PieceManager.CraftingTable.Workbench);
            table2Ext1.Category.Set("Summoner Mastery");
            table2Ext1.SpecialProperties.AdminOnly = false;

            table2Ext1.RequiredItems.Add("BlackMetal", 10, true);
            table2Ext1.RequiredItems.Add("FineWood", 10, true);
            table2Ext1.RequiredItems.Add("GoblinTotem", 1, true);

            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(table2Ext1.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            PieceManager.BuildPiece table2Ext2 = new PieceManager.BuildPiece("rd_armor", "RD_necromancer_table_02_ext_02", "assets");
            table2Ext2.Crafting.Set(PieceManager.CraftingTable.Workbench);
            table2Ext2.Category.Set("Summoner Mastery");
            table2Ext2.SpecialProperties.AdminOnly = false;

            table2Ext2.RequiredItems.Add("Eitr", 10, true);
            table2Ext2.RequiredItems.Add("FineWood", 10, true);
            table2Ext2.RequiredItems.Add("BlackCore", 1, true);

            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(table2Ext2.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            PieceManager.BuildPiece table2Ext3 = new PieceManager.BuildPiece("rd_armor", "RD_necromancer_table_02_ext_03", "assets");
            table2Ext3.Crafting.Set(PieceManager.CraftingTable.Workbench);
            table2Ext3.Category.Set("Summoner Mastery");
            table2Ext3.SpecialProperties.AdminOnly = false;


            // Item names must match the game's item prefab names exactly, as with every
            // RequiredItems entry in this method.
            table2Ext3.RequiredItems.Add("Eitr", 8, true);
            table2Ext3.RequiredItems.Add("Blackwood", 10, true);
            table2Ext3.RequiredItems.Add("FlametalNew", 10, true);

            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(table2Ext3.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
        }

    }
}
