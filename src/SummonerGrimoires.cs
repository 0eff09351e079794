/*
 * Defines six craftable grimoire items loaded from the rd_armor bundle through ItemManager's Item
 * class. Each grimoire is built in its own braced block with the same steps: construct the item,
 * let only its recipe be configurable, assign a crafting station and level, list the ingredients,
 * then hand the loaded prefab to PieceManager's material replacer for a shader swap. The blocks
 * share no state, so their order only decides registration order. Unlike the staffs, no grimoire
 * lists upgrade ingredients.
 */
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using ItemManager;

namespace Vikings_Summoner;

[SuppressMessage("ReSharper", "ClassNeverInstantiated.Local")]
[SuppressMessage("ReSharper", "UnusedType.Local")]
[SuppressMessage("ReSharper", "ArrangeObjectCreationWhenTypeNotEvident")]
[PublicAPI]
internal static class SummonerGrimoires
{
    /// <summary>
    /// All six grimoires need their station at level 1. The two meadows grimoires and the first
    /// mountain grimoire use RD_necromancer_table; the other three use RD_necromancer_table_02.
    /// </summary>
    public static void Register()
    {
        #region Meadows Grimoire 1
        
        // Meadows Grimoire 1
        {
            // The Item constructor loads RD_grimoire_01 from the bundle, so meadows_01.Prefab is
            // only usable after this line.
            Item meadows_01 = new Item("rd_armor", "RD_grimoire_01");
            // Only Recipe is set here, whereas the staffs also add Stats. The library's
            // configuration therefore covers this grimoire's ingredients but not its item stats.
            meadows_01.Configurable = Configurability.Recipe;
            meadows_01.Crafting.Add("RD_necromancer_table", 1);
            // Each Add call appends one ingredient with a fixed count. This recipe totals four
            // ingredients and 20 + 10 + 15 + 10 = 55 items.
            meadows_01.RequiredItems.Add("DeerHide", 20);
            meadows_01.RequiredItems.Add("LeatherScraps", 10);
            meadows_01.RequiredItems.Add("Feathers", 15);
            meadows_01.RequiredItems.Add("GreydwarfEye", 10);
            // This call comes last because it needs the prefab that the constructor loaded. It
            // asks the replacer to use the Unity-shader mode for this item's materials.
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(
                meadows_01.Prefab,
                PieceManager.MaterialReplacer.ShaderType.UseUnityShader
                );
        }

        #endregion

        #region Meadows Grimoire 2
        
        // Meadows Grimoire 2
        {
            Item meadows_02 = new Item("rd_armor", "RD_grimoire_summons_01");
            meadows_02.Configurable = Configurability.Recipe;
            meadows_02.Crafting.Add("RD_necromancer_table", 1);
            // The second grimoire of each biome opens its list with a single trophy. Here it is
            // TrophyAbomination; in the later blocks it is TrophyGoblinShaman and then
            // TrophyCharredMage.
            meadows_02.RequiredItems.Add("TrophyAbomination", 1);
            meadows_02.RequiredItems.Add("DeerHide", 20);
            meadows_02.RequiredItems.Add("Iron", 2); 
            meadows_02.RequiredItems.Add("Guck", 15);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(
                meadows_02.Prefab,
                PieceManager.MaterialReplacer.ShaderType.UseUnityShader
                );
        }
        
        #endregion

        #region Mountains Ground Grimoire 1
    
        // Mountains Ground Grimoire 1
        {
            Item mountain_01 = new Item("rd_armor", "RD_grimoire_02");
            mountain_01.Configurable = Configurability.Recipe;
            mountain_01.Crafting.Add("RD_necromancer_table", 1);
            mountain_01.RequiredItems.Add("WolfPelt", 10);
            mountain_01.RequiredItems.Add("WolfFang", 4);
            mountain_01.RequiredItems.Add("Crystal", 5);
            mountain_01.RequiredItems.Add("Resin", 15);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(
                mountain_01.Prefab,
                PieceManager.MaterialReplacer.ShaderType.UseUnityShader
            );
        }

        #endregion

        #region Mountains Ground Grimoire 2
        
        // Mountains Ground Grimoire 2
        {
            Item mountain_02 = new Item("rd_armor", "RD_grimoire_summons_02");
            mountain_02.Configurable = Configurability.Recipe;
            // This is the first grimoire on RD_necromancer_table_02. The level stays 1, so the
            // station name, not a higher level, separates it from the earlier ones.
            mountain_02.Crafting.Add("RD_necromancer_table_02", 1);
            mountain_02.RequiredItems.Add("TrophyGoblinShaman", 1);
            mountain_02.RequiredItems.Add("LoxPelt", 20);
            mountain_02.RequiredItems.Add("BlackMetal", 2);
            mountain_02.RequiredItems.Add("Tar", 15);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(
                mountain_02.Prefab,
                PieceManager.MaterialReplacer.ShaderType.UseUnityShader
                );
        }
        
        #endregion

        #region Mistlands Grimoire 1
        
        // MistLands Grimoire 1
        {
            Item mistlands_01 = new Item("rd_armor", "RD_grimoire_03");
            mistlands_01.Configurable = Configurability.Recipe;
            mistlands_01.Crafting.Add("RD_necromancer_table_02", 1);
            mistlands_01.RequiredItems.Add("YmirRemains", 10);
            mistlands_01.RequiredItems.Add("DeerHide", 20);
            mistlands_01.RequiredItems.Add("BlackCore", 5);
            mistlands_01.RequiredItems.Add("Eitr", 15);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(
                mistlands_01.Prefab,
                PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
        }
        
        #endregion

        #region Mistlands Grimoire 2
        
        // MistLands Grimoire 2
        {
            Item mistlands_02 = new Item("rd_armor", "RD_grimoire_summons_03");
            mistlands_02.Configurable = Configurability.Recipe;
            mistlands_02.Crafting.Add("RD_necromancer_table_02", 1);
            mistlands_02.RequiredItems.Add("TrophyCharredMage", 1);
            mistlands_02.RequiredItems.Add("AskHide", 10);
            mistlands_02.RequiredItems.Add("FlametalNew", 2);
            mistlands_02.RequiredItems.Add("CelestialFeather", 5);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(
                mistlands_02.Prefab, 
                PieceManager.MaterialReplacer.ShaderType.UseUnityShader
                );
        }
        
        #endregion
    }
}
