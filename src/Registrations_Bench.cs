/*
 * Registers nine necromancer table build pieces, loaded by prefab name from the "rd_armor" asset
 * bundle, when RegisterBench is called. Every piece is built with a Workbench, filed under the
 * "Vikings Mastery" build category, open to non-admin players and costs three materials. Each
 * prefab is then queued with MaterialReplacer so its materials use Unity shaders. The pieces share
 * no state, so their order here matters only for the order in which BuildPiece objects are
 * created.
 */
using HarmonyLib;
using PieceManager;


namespace Vikings_Summoner;


/// <summary>
/// Holds only the one static registration method, so it has no state between calls.
/// </summary>
internal static class Registrations_Bench
{
    /// <summary>
    /// Each call creates a new BuildPiece for every prefab, so it is meant to run once during
    /// plugin setup and not again.
    /// </summary>
    public static void RegisterBench()
    {
        // The first argument names the asset bundle and the second the prefab inside it; a prefab
        // name missing from the bundle makes this constructor fail.
        var table = new BuildPiece("rd_armor", "RD_necromancer_table");
        // Ties placing this piece to a nearby Workbench, the same station used by all nine pieces
        // here.
        table.Crafting.Set(CraftingTable.Workbench);
        table.Category.Set("Vikings Mastery");
        // In PieceManager the third argument is the recover flag, so these materials are refunded
        // when the piece is torn down; every cost line in this method passes true.
        table.RequiredItems.Add("Resin", 10, true);
        // Setting this to false lets any player build the piece, not only admins.
        table.SpecialProperties.AdminOnly = false;
        table.RequiredItems.Add("Wood", 20, true);
        table.RequiredItems.Add("DeerHide", 10, true);
        // Registers the prefab for a shader swap to Unity shaders, repeated for every piece so
        // they all render alike.
        MaterialReplacer.RegisterGameObjectForShaderSwap(table.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
        

        // The four base-table extensions follow the same pattern and differ only in prefab name
        // and cost, rising from GreydwarfEye to FreezeGland.
        var tableExt1 = new BuildPiece("rd_armor", "RD_necromancer_table_ext_01");
        tableExt1.Crafting.Set(CraftingTable.Workbench);
        tableExt1.Category.Set("Vikings Mastery");
        tableExt1.SpecialProperties.AdminOnly = false;
        tableExt1.RequiredItems.Add("GreydwarfEye", 10, true);
        tableExt1.RequiredItems.Add("Wood", 10, true);
        tableExt1.RequiredItems.Add("DeerHide", 5, true);
        MaterialReplacer.RegisterGameObjectForShaderSwap(tableExt1.Prefab, MaterialReplacer.ShaderType.UseUnityShader);

        var tableExt2 = new BuildPiece("rd_armor", "RD_necromancer_table_ext_02");
        tableExt2.Crafting.Set(CraftingTable.Workbench);
        tableExt2.Category.Set("Vikings Mastery");
        tableExt2.SpecialProperties.AdminOnly = false;
        tableExt2.RequiredItems.Add("Bronze", 10, true);
        tableExt2.RequiredItems.Add("FineWood", 10, true);
        tableExt2.RequiredItems.Add("Feathers", 5, true);
        MaterialReplacer.RegisterGameObjectForShaderSwap(tableExt2.Prefab, MaterialReplacer.ShaderType.UseUnityShader);

        var tableExt3 = new BuildPiece("rd_armor", "RD_necromancer_table_ext_03");
        tableExt3.Crafting.Set(CraftingTable.Workbench);
        tableExt3.Category.Set("Vikings Mastery");
        tableExt3.SpecialProperties.AdminOnly = false;
        tableExt3.RequiredItems.Add("Iron", 10, true);
        tableExt3.RequiredItems.Add("ElderBark", 15, true);
        tableExt3.RequiredItems.Add("Entrails", 10, true);
        MaterialReplacer.RegisterGameObjectForShaderSwap(tableExt3.Prefab, MaterialReplacer.ShaderType.UseUnityShader);

        var tableExt4 = new BuildPiece("rd_armor", "RD_necromancer_table_ext_04");
        tableExt4.Crafting.Set(CraftingTable.Workbench);
        tableExt4.Category.Set("Vikings Mastery");
        tableExt4.SpecialProperties.AdminOnly = false;
        tableExt4.RequiredItems.Add("Silver", 10, true);
        tableExt4.RequiredItems.Add("FineWood", 10, true);
        tableExt4.RequiredItems.Add("FreezeGland", 6, true);
        MaterialReplacer.RegisterGameObjectForShaderSwap(tableExt4.Prefab, MaterialReplacer.ShaderType.UseUnityShader);

        // The second table tier costs twice the BlackMetal and FineWood of its first extension, 20
        // against 10, plus 2 GoblinTotem against 1.
        var table2 = new BuildPiece("rd_armor", "RD_necromancer_table_02");
        table2.Crafting.Set(CraftingTable.Workbench);
        table2.Category.Set("Vikings Mastery");
        table2.SpecialProperties.AdminOnly = false;
        table2.RequiredItems.Add("BlackMetal", 20, true);
        table2.RequiredItems.Add("FineWood", 20, true);
        table2.RequiredItems.Add("GoblinTotem", 2, true);
        MaterialReplacer.RegisterGameObjectForShaderSwap(table2.Prefab, MaterialReplacer.ShaderType.UseUnityShader);

        var table2Ext1 = new BuildPiece("rd_armor", "RD_necromancer_table_02_ext_01");
        table2Ext1.Crafting.Set(CraftingTable.Workbench);
        table2Ext1.Category.Set("Vikings Mastery");
        table2Ext1.SpecialProperties.AdminOnly = false;
        table2Ext1.RequiredItems.Add("BlackMetal", 10, true);
        table2Ext1.RequiredItems.Add("FineWood", 10, true);
        table2Ext1.RequiredItems.Add("GoblinTotem", 1, true);
        MaterialReplacer.RegisterGameObjectForShaderSwap(table2Ext1.Prefab, MaterialReplacer.ShaderType.UseUnityShader);

        var table2Ext2 = new BuildPiece("rd_armor", "RD_necromancer_table_02_ext_02");
        table2Ext2.Crafting.Set(CraftingTable.Workbench);
        table2Ext2.Category.Set("Vikings Mastery");
        table2Ext2.SpecialProperties.AdminOnly = false;
        table2Ext2.RequiredItems.Add("Eitr", 10, true);
        table2Ext2.RequiredItems.Add("FineWood", 10, true);
        table2Ext2.RequiredItems.Add("BlackCore", 1, true);
        MaterialReplacer.RegisterGameObjectForShaderSwap(table2Ext2.Prefab, MaterialReplacer.ShaderType.UseUnityShader);

        // The last extension is the only piece here that uses Blackwood and FlametalNew.
        var table2Ext3 = new BuildPiece("rd_armor", "RD_necromancer_table_02_ext_03");
        table2Ext3.Crafting.Set(CraftingTable.Workbench);
        table2Ext3.Category.Set("Vikings Mastery");
        table2Ext3.SpecialProperties.AdminOnly = false;
        table2Ext3.RequiredItems.Add("Eitr", 8, true);
        table2Ext3.RequiredItems.Add("Blackwood", 10, true);
        table2Ext3.RequiredItems.Add("FlametalNew", 10, true);
        MaterialReplacer.RegisterGameObjectForShaderSwap(table2Ext3.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
    }

}
