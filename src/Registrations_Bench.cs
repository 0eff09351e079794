using HarmonyLib;
using PieceManager;


namespace Vikings_Summoner;


internal static class Registrations_Bench
{
    public static void RegisterBench()
    {
        var define1 = new BuildPiece("rd_armor", "RD_necromancer_table");
        define1.Crafting.Set(CraftingTable.Workbench);
        define1.Category.Set("Vikings Mastery");
        define1.RequiredItems.Add("Resin", 10, true);
        define1.SpecialProperties.AdminOnly = false;
        define1.RequiredItems.Add("Wood", 20, true);
        define1.RequiredItems.Add("DeerHide", 10, true);
        MaterialReplacer.RegisterGameObjectForShaderSwap(define1.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
        

        var define2 = new BuildPiece("rd_armor", "RD_necromancer_table_ext_01");
        define2.Crafting.Set(CraftingTable.Workbench);
        define2.Category.Set("Vikings Mastery");
        define2.SpecialProperties.AdminOnly = false;
        define2.RequiredItems.Add("GreydwarfEye", 10, true);
        define2.RequiredItems.Add("Wood", 10, true);
        define2.RequiredItems.Add("DeerHide", 5, true);
        MaterialReplacer.RegisterGameObjectForShaderSwap(define2.Prefab, MaterialReplacer.ShaderType.UseUnityShader);

        var define3 = new BuildPiece("rd_armor", "RD_necromancer_table_ext_02");
        define3.Crafting.Set(CraftingTable.Workbench);
        define3.Category.Set("Vikings Mastery");
        define3.SpecialProperties.AdminOnly = false;
        define3.RequiredItems.Add("Bronze", 10, true);
        define3.RequiredItems.Add("FineWood", 10, true);
        define3.RequiredItems.Add("Feathers", 5, true);
        MaterialReplacer.RegisterGameObjectForShaderSwap(define3.Prefab, MaterialReplacer.ShaderType.UseUnityShader);

        var define4 = new BuildPiece("rd_armor", "RD_necromancer_table_ext_03");
        define4.Crafting.Set(CraftingTable.Workbench);
        define4.Category.Set("Vikings Mastery");
        define4.SpecialProperties.AdminOnly = false;
        define4.RequiredItems.Add("Iron", 10, true);
        define4.RequiredItems.Add("ElderBark", 15, true);
        define4.RequiredItems.Add("Entrails", 10, true);
        MaterialReplacer.RegisterGameObjectForShaderSwap(define4.Prefab, MaterialReplacer.ShaderType.UseUnityShader);

        var define5 = new BuildPiece("rd_armor", "RD_necromancer_table_ext_04");
        define5.Crafting.Set(CraftingTable.Workbench);
        define5.Category.Set("Vikings Mastery");
        define5.SpecialProperties.AdminOnly = false;
        define5.RequiredItems.Add("Silver", 10, true);
        define5.RequiredItems.Add("FineWood", 10, true);
        define5.RequiredItems.Add("FreezeGland", 6, true);
        MaterialReplacer.RegisterGameObjectForShaderSwap(define5.Prefab, MaterialReplacer.ShaderType.UseUnityShader);

        var define6 = new BuildPiece("rd_armor", "RD_necromancer_table_02");
        define6.Crafting.Set(CraftingTable.Workbench);
        define6.Category.Set("Vikings Mastery");
        define6.SpecialProperties.AdminOnly = false;
        define6.RequiredItems.Add("BlackMetal", 20, true);
        define6.RequiredItems.Add("FineWood", 20, true);
        define6.RequiredItems.Add("GoblinTotem", 2, true);
        MaterialReplacer.RegisterGameObjectForShaderSwap(define6.Prefab, MaterialReplacer.ShaderType.UseUnityShader);

        var define7 = new BuildPiece("rd_armor", "RD_necromancer_table_02_ext_01");
        define7.Crafting.Set(CraftingTable.Workbench);
        define7.Category.Set("Vikings Mastery");
        define7.SpecialProperties.AdminOnly = false;
        define7.RequiredItems.Add("BlackMetal", 10, true);
        define7.RequiredItems.Add("FineWood", 10, true);
        define7.RequiredItems.Add("GoblinTotem", 1, true);
        MaterialReplacer.RegisterGameObjectForShaderSwap(define7.Prefab, MaterialReplacer.ShaderType.UseUnityShader);

        var define8 = new BuildPiece("rd_armor", "RD_necromancer_table_02_ext_02");
        define8.Crafting.Set(CraftingTable.Workbench);
        define8.Category.Set("Vikings Mastery");
        define8.SpecialProperties.AdminOnly = false;
        define8.RequiredItems.Add("Eitr", 10, true);
        define8.RequiredItems.Add("FineWood", 10, true);
        define8.RequiredItems.Add("BlackCore", 1, true);
        MaterialReplacer.RegisterGameObjectForShaderSwap(define8.Prefab, MaterialReplacer.ShaderType.UseUnityShader);

        var define9 = new BuildPiece("rd_armor", "RD_necromancer_table_02_ext_03");
        define9.Crafting.Set(CraftingTable.Workbench);
        define9.Category.Set("Vikings Mastery");
        define9.SpecialProperties.AdminOnly = false;
        define9.RequiredItems.Add("Eitr", 8, true);
        define9.RequiredItems.Add("Blackwood", 10, true);
        define9.RequiredItems.Add("FlametalNew", 10, true);
        MaterialReplacer.RegisterGameObjectForShaderSwap(define9.Prefab, MaterialReplacer.ShaderType.UseUnityShader);
    }

}
