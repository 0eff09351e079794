/*
 * Defines seven staff items loaded from the rd_armor bundle through ItemManager's Item class, each
 * in its own braced block. Every block constructs the item, makes its recipe and stats
 * configurable, sets a crafting station and level, adds four crafting ingredients, adds three
 * upgrade ingredients, then registers the loaded prefab for PieceManager's shader swap. The blocks
 * share no state. Station requirements step from RD_necromancer_table level 1 (meadows) to level 2
 * (black forest, swamp, mountain), then to RD_necromancer_table_02 level 1 (plains, mistlands,
 * ashlands).
 */
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using ItemManager;

namespace Vikings_Summoner;

[SuppressMessage("ReSharper", "ClassNeverInstantiated.Local")]
[SuppressMessage("ReSharper", "UnusedType.Local")]
[SuppressMessage("ReSharper", "ArrangeObjectCreationWhenTypeNotEvident")]
[PublicAPI]
internal static class SummonerStaffs
{
    /// <summary>
    /// In six of the seven staffs, the upgrade list is the last three crafting ingredients at lower
    /// counts. The swamp staff is the exception.
    /// </summary>
    public static void Register()
    {
        #region Meadows Staff

        {
            // This loads RD_inv_staff_meadows from the bundle. The following lines fill in this
            // same Item instance, and its Prefab is read at the end of the block.
            Item staff = new Item("rd_armor", "RD_inv_staff_meadows");
            // The two flags are combined with bitwise OR, so both the recipe and the item stats
            // become configurable.
            staff.Configurable = Configurability.Recipe | Configurability.Stats;
            // This is the lowest requirement in the class: RD_necromancer_table at level 1.
            staff.Crafting.Add("RD_necromancer_table", 1);
            staff.RequiredItems.Add("TrophyBoar", 1);
            staff.RequiredItems.Add("Wood", 16);
            staff.RequiredItems.Add("GreydwarfEye", 10);
            staff.RequiredItems.Add("Flint", 10);
            // Upgrade costs are separate from the crafting cost. Upgrading takes 8 Wood, 4
            // GreydwarfEye and 4 Flint, against 16, 10 and 10 to craft, and TrophyBoar is asked
            // for only once, when crafting.
            staff.RequiredUpgradeItems.Add("Wood", 8);
            staff.RequiredUpgradeItems.Add("GreydwarfEye", 4);
            staff.RequiredUpgradeItems.Add("Flint", 4);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(
                staff.Prefab, 
                PieceManager.MaterialReplacer.ShaderType.UseUnityShader
            );
        }

        #endregion

        #region Black Forest Staff

        {
            Item bf_staff = new Item("rd_armor", "RD_inv_staff_bforest");
            bf_staff.Configurable = Configurability.Recipe | Configurability.Stats;
            // This requires level 2 of the same station, so the level-1 station that is enough for
            // the meadows staff does not meet it.
            bf_staff.Crafting.Add("RD_necromancer_table", 2);
            bf_staff.RequiredItems.Add("TrophySkeleton", 1);
            bf_staff.RequiredItems.Add("RoundLog", 12);
            bf_staff.RequiredItems.Add("SurtlingCore", 5);
            bf_staff.RequiredItems.Add("Bronze", 6);
            bf_staff.RequiredUpgradeItems.Add("RoundLog", 8);
            bf_staff.RequiredUpgradeItems.Add("SurtlingCore", 5);
            bf_staff.RequiredUpgradeItems.Add("Bronze", 2);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(
                bf_staff.Prefab, 
                PieceManager.MaterialReplacer.ShaderType.UseUnityShader
                );
        }

        #endregion

        #region Swamp Staff

        {
            Item swamp_staff = new Item("rd_armor", "RD_inv_staff_swamp");
            swamp_staff.Configurable = Configurability.Recipe | Configurability.Stats;
            swamp_staff.Crafting.Add("RD_necromancer_table", 2);
            swamp_staff.RequiredItems.Add("YmirRemains", 5);
            swamp_staff.RequiredItems.Add("Guck", 16);
            swamp_staff.RequiredItems.Add("Iron", 20);
            swamp_staff.RequiredItems.Add("ElderBark", 14);
            swamp_staff.RequiredUpgradeItems.Add("Guck", 8);
            swamp_staff.RequiredUpgradeItems.Add("Iron", 10);
            // TrophySkeleton appears only in the upgrade list, while YmirRemains and ElderBark are
            // needed only for crafting. This is the one staff whose upgrade items are not its last
            // three crafting ingredients.
            swamp_staff.RequiredUpgradeItems.Add("TrophySkeleton", 6);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(
                swamp_staff.Prefab,
                PieceManager.MaterialReplacer.ShaderType.UseUnityShader
            );
        }

        #endregion

        #region Mountain Staff

        {
            Item mount_staff = new Item("rd_armor", "RD_inv_staff_mountain");
            mount_staff.Configurable = Configurability.Recipe | Configurability.Stats;
            mount_staff.Crafting.Add("RD_necromancer_table", 2);
            mount_staff.RequiredItems.Add("DragonEgg", 1);
            mount_staff.RequiredItems.Add("ElderBark", 22);
            mount_staff.RequiredItems.Add("FreezeGland", 16);
            mount_staff.RequiredItems.Add("Silver", 14);
            mount_staff.RequiredUpgradeItems.Add("ElderBark", 11);
            mount_staff.RequiredUpgradeItems.Add("FreezeGland", 8);
            mount_staff.RequiredUpgradeItems.Add("Silver", 8);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(
                mount_staff.Prefab, 
                PieceManager.MaterialReplacer.ShaderType.UseUnityShader
            );
        }

        #endregion

        #region Plains Staff

        {
            Item plains_staff = new Item("rd_armor", "RD_inv_staff_plains");
            plains_staff.Configurable = Configurability.Recipe | Configurability.Stats;
            // From this block on, the staffs move to RD_necromancer_table_02 and the required
            // level drops back to 1.
            plains_staff.Crafting.Add("RD_necromancer_table_02", 1);
            plains_staff.RequiredItems.Add("GoblinTotem", 2);
            plains_staff.RequiredItems.Add("LoxPelt", 22);
            plains_staff.RequiredItems.Add("RoundLog", 16);
            plains_staff.RequiredItems.Add("BlackMetal", 20);
            plains_staff.RequiredUpgradeItems.Add("LoxPelt", 11);
            plains_staff.RequiredUpgradeItems.Add("RoundLog", 8);
            plains_staff.RequiredUpgradeItems.Add("BlackMetal", 8);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(
                plains_staff.Prefab, 
                PieceManager.MaterialReplacer.ShaderType.UseUnityShader
            );
        }

        #endregion

        #region MistLands Staff

        {
            Item mistl_staff = new Item("rd_armor", "RD_inv_staff_mistlands");
            mistl_staff.Configurable = Configurability.Recipe | Configurability.Stats;
            mistl_staff.Crafting.Add("RD_necromancer_table_02", 1);
            mistl_staff.RequiredItems.Add("BlackCore", 2);
            mistl_staff.RequiredItems.Add("YggdrasilWood", 22);
            mistl_staff.RequiredItems.Add("Eitr", 14);
            mistl_staff.RequiredItems.Add("GiantBloodSack", 4);
            mistl_staff.RequiredUpgradeItems.Add("YggdrasilWood", 11);
            mistl_staff.RequiredUpgradeItems.Add("Eitr", 6);
            mistl_staff.RequiredUpgradeItems.Add("GiantBloodSack", 1);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(
                mistl_staff.Prefab, 
                PieceManager.MaterialReplacer.ShaderType.UseUnityShader
            );
        }

        #endregion

        #region Ashlands Staff

        {
            Item ashlands_staff = new Item("rd_armor", "RD_inv_staff_ashlands");
            ashlands_staff.Configurable = Configurability.Recipe | Configurability.Stats;
            ashlands_staff.Crafting.Add("RD_necromancer_table_02", 1);
            // Like BlackCore in the mistlands staff, ShieldCore is a count-2 crafting ingredient
            // that the upgrade list leaves out.
            ashlands_staff.RequiredItems.Add("ShieldCore", 2);
            ashlands_staff.RequiredItems.Add("YggdrasilWood", 24);
            ashlands_staff.RequiredItems.Add("FlametalNew", 12);
            ashlands_staff.RequiredItems.Add("CharredBone", 12);
            ashlands_staff.RequiredUpgradeItems.Add("YggdrasilWood", 11);
            ashlands_staff.RequiredUpgradeItems.Add("FlametalNew", 6);
            ashlands_staff.RequiredUpgradeItems.Add("CharredBone", 6);
            // This step is the last in every block because it reads the prefab that the
            // constructor loaded at the top; it cannot move above the constructor.
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(
                ashlands_staff.Prefab, 
                PieceManager.MaterialReplacer.ShaderType.UseUnityShader
            );
        }

        #endregion
    }
}
