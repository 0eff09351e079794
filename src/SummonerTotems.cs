/*
 * Registers the craftable summoning totems, one brace block per tier. Each block loads a prefab
 * from the brisaria bundle as an ItemManager item, opens its recipe to configuration and adds
 * three named stat configs. It then assigns a crafting station with a minimum level, lists the
 * first-craft materials and the upgrade materials, and finally marks the prefab for a shader swap.
 * Register keeps no state, and each block's local goes out of scope before the next block begins.
 * In every tier the first listed material appears only among the first-craft requirements and is
 * left out of the upgrade list.
 */
using ItemManager;
using PieceManager;

namespace Vikings_Summoner
{
    /// <summary>
    /// Static container with no fields; the recipes it defines live in the ItemManager items that
    /// Register creates.
    /// </summary>
    internal static class SummonerTotems
    {
        /// <summary>
        /// Every region follows the same order: construct the item, add the stat configs, set the
        /// station, add the requirements, then swap shaders. The shader call needs the item to
        /// exist because it reads Prefab.
        /// </summary>
        public static void Register()
        {
            #region[meadows]
            {
                // Recipe configurability lets ItemManager expose this item's recipe as config,
                // unlike the Disabled setting used for the summon weapons.
                ItemManager.Item graveyard_meadows = new("brisaria", "RD_totem_inv_meadows", "assets")
                {
                    Configurable = ItemManager.Configurability.Recipe
                };
                // The same three names are added, in the same order, to every totem in this file.
                graveyard_meadows.EnabledStatsConfigs.Add("Health Cost");
                graveyard_meadows.EnabledStatsConfigs.Add("Health Cost Percentage");
                graveyard_meadows.EnabledStatsConfigs.Add("Eitr Cost");
                // The second argument is the minimum station level. This is the only tier on
                // RD_necromancer_table at level 1; the later tiers on that table ask for level 2.
                graveyard_meadows.Crafting.Add("RD_necromancer_table", 1);
                // The trailing 0 is passed for every requirement in this file. For example, a
                // first craft here takes 1 TrophyDeer, 20 LeatherScraps and 20 BoneFragments.
                graveyard_meadows.RequiredItems.Add("TrophyDeer", 1, 0);
                graveyard_meadows.RequiredItems.Add("LeatherScraps", 20, 0);
                graveyard_meadows.RequiredItems.Add("BoneFragments", 20, 0);
                // The upgrade cost lists only leather and bone, 5 of each. The TrophyDeer from the
                // first craft is not asked for again.
                graveyard_meadows.RequiredUpgradeItems.Add("LeatherScraps", 5, 0);
                graveyard_meadows.RequiredUpgradeItems.Add("BoneFragments", 5, 0);
                PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(graveyard_meadows.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            }
            #endregion
            #region[blackforest]
            {
                ItemManager.Item graveyard_blackforest = new("brisaria", "RD_totem_inv_bforest", "assets")
                {
                    Configurable = ItemManager.Configurability.Recipe
                };
                graveyard_blackforest.EnabledStatsConfigs.Add("Health Cost");
                graveyard_blackforest.EnabledStatsConfigs.Add("Health Cost Percentage");
                graveyard_blackforest.EnabledStatsConfigs.Add("Eitr Cost");
                // From this tier on, level 2 of the same table is required, until the plains tiers
                // move to a different station.
                graveyard_blackforest.Crafting.Add("RD_necromancer_table", 2);
                // Upgrade amounts are not a fixed fraction of the craft amounts: this tier takes
                // 25 leather to craft and 7 to upgrade, but 20 bronze to craft and 5 to upgrade.
                graveyard_blackforest.RequiredItems.Add("TrophySkeletonPoison", 1, 0);
                graveyard_blackforest.RequiredItems.Add("LeatherScraps", 25, 0);
                graveyard_blackforest.RequiredItems.Add("Bronze", 20, 0);
                graveyard_blackforest.RequiredItems.Add("BoneFragments", 20, 0);
                graveyard_blackforest.RequiredUpgradeItems.Add("LeatherScraps", 7, 0);
                graveyard_blackforest.RequiredUpgradeItems.Add("Bronze", 5, 0);
                graveyard_blackforest.RequiredUpgradeItems.Add("BoneFragments", 5, 0);
                PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(graveyard_blackforest.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            }
            #endregion
            #region[blackforest_ghost]
            {
                ItemManager.Item graveyard_blackforest_ghost = new("brisaria", "RD_totem_inv_bforest_ghost", "assets")
                {
                    Configurable = ItemManager.Configurability.Recipe
                };
                graveyard_blackforest_ghost.EnabledStatsConfigs.Add("Health Cost");
                graveyard_blackforest_ghost.EnabledStatsConfigs.Add("Health Cost Percentage");
                graveyard_blackforest_ghost.EnabledStatsConfigs.Add("Eitr Cost");
                graveyard_blackforest_ghost.Crafting.Add("RD_necromancer_table", 2);
                // This tier matches the blackforest totem in station, level, Bronze and
                // BoneFragments. It differs in its trophy and in using DeerHide instead of
                // LeatherScraps, at the same 25 to craft and 7 to upgrade.
                graveyard_blackforest_ghost.RequiredItems.Add("TrophyGhost", 1, 0);
                graveyard_blackforest_ghost.RequiredItems.Add("DeerHide", 25, 0);
                graveyard_blackforest_ghost.RequiredItems.Add("Bronze", 20, 0);
                graveyard_blackforest_ghost.RequiredItems.Add("BoneFragments", 20, 0);
                graveyard_blackforest_ghost.RequiredUpgradeItems.Add("DeerHide", 7, 0);
                graveyard_blackforest_ghost.RequiredUpgradeItems.Add("Bronze", 5, 0);
                graveyard_blackforest_ghost.RequiredUpgradeItems.Add("BoneFragments", 5, 0);
                PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(graveyard_blackforest_ghost.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            }
            #endregion
            #region[swamp]
            {
                ItemManager.Item graveyard_swamp = new("brisaria", "RD_totem_inv_swamp", "assets")
                {
                    Configurable = ItemManager.Configurability.Recipe
                };
                graveyard_swamp.EnabledStatsConfigs.Add("Health Cost");
                graveyard_swamp.EnabledStatsConfigs.Add("Health Cost Percentage");
                graveyard_swamp.EnabledStatsConfigs.Add("Eitr Cost");
                graveyard_swamp.Crafting.Add("RD_necromancer_table", 2);
                graveyard_swamp.RequiredItems.Add("TrophyDraugr", 1, 0);
                // Root is asked in small numbers: 6 to craft and 2 to upgrade. Iron takes Bronze's
                // place at the same 20 and 5.
                graveyard_swamp.RequiredItems.Add("Root", 6, 0);
                graveyard_swamp.RequiredItems.Add("Iron", 20, 0);
                graveyard_swamp.RequiredItems.Add("BoneFragments", 20, 0);
                graveyard_swamp.RequiredUpgradeItems.Add("Root", 2, 0);
                graveyard_swamp.RequiredUpgradeItems.Add("Iron", 5, 0);
                graveyard_swamp.RequiredUpgradeItems.Add("BoneFragments", 5, 0);
                PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(graveyard_swamp.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            }
            #endregion
            #region[mountains]
            {
                ItemManager.Item graveyard_mountains = new("brisaria", "RD_totem_inv_mountain", "assets")
                {
                    Configurable = ItemManager.Configurability.Recipe
                };
                graveyard_mountains.EnabledStatsConfigs.Add("Health Cost");
                graveyard_mountains.EnabledStatsConfigs.Add("Health Cost Percentage");
                graveyard_mountains.EnabledStatsConfigs.Add("Eitr Cost");
                graveyard_mountains.Crafting.Add("RD_necromancer_table", 2);
                // Unlike the earlier tiers, this one requires no BoneFragments. WolfFang takes
                // their place, at 10 to craft and 4 to upgrade.
                graveyard_mountains.RequiredItems.Add("TrophyDraugrElite", 1, 0);
                graveyard_mountains.RequiredItems.Add("FreezeGland", 8, 0);
                graveyard_mountains.RequiredItems.Add("Silver", 20, 0);
                graveyard_mountains.RequiredItems.Add("WolfFang", 10, 0);
                graveyard_mountains.RequiredUpgradeItems.Add("FreezeGland", 2, 0);
                graveyard_mountains.RequiredUpgradeItems.Add("Silver", 5, 0);
                graveyard_mountains.RequiredUpgradeItems.Add("WolfFang", 4, 0);
                PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(graveyard_mountains.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            }
            #endregion
            #region[mountains_valkyrie]
            {
                ItemManager.Item graveyard_mountains_valkyrie = new("brisaria", "RD_totem_inv_mountain_valkyrie", "assets")
                {
                    Configurable = ItemManager.Configurability.Recipe
                };
                graveyard_mountains_valkyrie.EnabledStatsConfigs.Add("Health Cost");
                graveyard_mountains_valkyrie.EnabledStatsConfigs.Add("Health Cost Percentage");
                graveyard_mountains_valkyrie.EnabledStatsConfigs.Add("Eitr Cost");
                graveyard_mountains_valkyrie.Crafting.Add("RD_necromancer_table", 2);
                // This tier shares the station, level, Silver amounts and FreezeGland upgrade cost
                // with the mountains tier. It asks for 10 FreezeGland instead of 8, plus 50
                // Feathers, with 10 Feathers to upgrade.
                graveyard_mountains_valkyrie.RequiredItems.Add("TrophySGolem", 1, 0);
                graveyard_mountains_valkyrie.RequiredItems.Add("FreezeGland", 10, 0);
                graveyard_mountains_valkyrie.RequiredItems.Add("Silver", 20, 0);
                graveyard_mountains_valkyrie.RequiredItems.Add("Feathers", 50, 0);
                graveyard_mountains_valkyrie.RequiredUpgradeItems.Add("FreezeGland", 2, 0);
                graveyard_mountains_valkyrie.RequiredUpgradeItems.Add("Silver", 5, 0);
                graveyard_mountains_valkyrie.RequiredUpgradeItems.Add("Feathers", 10, 0);
                PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(graveyard_mountains_valkyrie.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            }
            #endregion
            #region[plains]
            {
                ItemManager.Item graveyard_plains = new("brisaria", "RD_totem_inv_plains", "assets")
                {
                    Configurable = ItemManager.Configurability.Recipe
                };
                graveyard_plains.EnabledStatsConfigs.Add("Health Cost");
                graveyard_plains.EnabledStatsConfigs.Add("Health Cost Percentage");
                graveyard_plains.EnabledStatsConfigs.Add("Eitr Cost");
                // Switches to RD_necromancer_table_02 at level 1. Every remaining tier uses this
                // station, so all of them depend on a station existing under exactly this name.
                graveyard_plains.Crafting.Add("RD_necromancer_table_02", 1);
                graveyard_plains.RequiredItems.Add("TrophySkeletonHildir", 1, 0);
                graveyard_plains.RequiredItems.Add("GoblinTotem", 4, 0);
                graveyard_plains.RequiredItems.Add("BlackMetal", 20, 0);
                graveyard_plains.RequiredItems.Add("BoneFragments", 20, 0);
                graveyard_plains.RequiredUpgradeItems.Add("GoblinTotem", 1, 0);
                graveyard_plains.RequiredUpgradeItems.Add("BlackMetal", 5, 0);
                graveyard_plains.RequiredUpgradeItems.Add("BoneFragments", 5, 0);
                PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(graveyard_plains.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            }
            #endregion
            #region[plains_bear]
            {
                ItemManager.Item graveyard_plains_bear = new("brisaria", "RD_totem_inv_plains_bear", "assets")
                {
                    Configurable = ItemManager.Configurability.Recipe
                };
                graveyard_plains_bear.EnabledStatsConfigs.Add("Health Cost");
                graveyard_plains_bear.EnabledStatsConfigs.Add("Health Cost Percentage");
                graveyard_plains_bear.EnabledStatsConfigs.Add("Eitr Cost");
                graveyard_plains_bear.Crafting.Add("RD_necromancer_table_02", 1);
                // RottenMeat and UndeadBjornRibcage each cost 2 to upgrade. BlackMetal stays at 20
                // to craft and 5 to upgrade, as in the plains tier.
                graveyard_plains_bear.RequiredItems.Add("TrophyBjornUndead", 1, 0);
                graveyard_plains_bear.RequiredItems.Add("RottenMeat", 8, 0);
                graveyard_plains_bear.RequiredItems.Add("BlackMetal", 20, 0);
                graveyard_plains_bear.RequiredItems.Add("UndeadBjornRibcage", 6, 0);
                graveyard_plains_bear.RequiredUpgradeItems.Add("RottenMeat", 2, 0);
                graveyard_plains_bear.RequiredUpgradeItems.Add("BlackMetal", 5, 0);
                graveyard_plains_bear.RequiredUpgradeItems.Add("UndeadBjornRibcage", 2, 0);
                PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(graveyard_plains_bear.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            }
            #endregion
            #region[mistlands]
            {
                ItemManager.Item graveyard_mistlands = new("brisaria", "RD_totem_inv_mistlands", "assets")
                {
                    Configurable = ItemManager.Configurability.Recipe
                };
                graveyard_mistlands.EnabledStatsConfigs.Add("Health Cost");
                graveyard_mistlands.EnabledStatsConfigs.Add("Health Cost Percentage");
                graveyard_mistlands.EnabledStatsConfigs.Add("Eitr Cost");
                graveyard_mistlands.Crafting.Add("RD_necromancer_table_02", 1);
                // This tier has no trophy-named requirement. BlackCore is its first material and,
                // like the first materials before it, is left off the upgrade list.
                graveyard_mistlands.RequiredItems.Add("BlackCore", 2, 0);
                graveyard_mistlands.RequiredItems.Add("YggdrasilWood", 22, 0);
                graveyard_mistlands.RequiredItems.Add("Eitr", 14, 0);
                graveyard_mistlands.RequiredItems.Add("GiantBloodSack", 4, 0);
                // Here the YggdrasilWood upgrade is exactly half its craft amount (22 and 11).
                // Eitr (14 and 6) and GiantBloodSack (4 and 1) follow no such ratio.
                graveyard_mistlands.RequiredUpgradeItems.Add("YggdrasilWood", 11, 0);
                graveyard_mistlands.RequiredUpgradeItems.Add("Eitr", 6, 0);
                graveyard_mistlands.RequiredUpgradeItems.Add("GiantBloodSack", 1, 0);
                PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(graveyard_mistlands.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            }
            #endregion
            #region[ashlands]
            {
                ItemManager.Item graveyard_ashlands = new("brisaria", "RD_totem_inv_ashlands", "assets")
                {
                    Configurable = ItemManager.Configurability.Recipe
                };
                graveyard_ashlands.EnabledStatsConfigs.Add("Health Cost");
                graveyard_ashlands.EnabledStatsConfigs.Add("Health Cost Percentage");
                graveyard_ashlands.EnabledStatsConfigs.Add("Eitr Cost");
                graveyard_ashlands.Crafting.Add("RD_necromancer_table_02", 1);
                // ShieldCore stands where BlackCore stood in the mistlands tier. YggdrasilWood
                // rises to 24 to craft but stays at 11 to upgrade.
                graveyard_ashlands.RequiredItems.Add("ShieldCore", 2, 0);
                graveyard_ashlands.RequiredItems.Add("YggdrasilWood", 24, 0);
                graveyard_ashlands.RequiredItems.Add("FlametalNew", 12, 0);
                graveyard_ashlands.RequiredItems.Add("CharredBone", 12, 0);
                graveyard_ashlands.RequiredUpgradeItems.Add("YggdrasilWood", 11, 0);
                graveyard_ashlands.RequiredUpgradeItems.Add("FlametalNew", 6, 0);
                graveyard_ashlands.RequiredUpgradeItems.Add("CharredBone", 6, 0);
                PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(graveyard_ashlands.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            }
            #endregion
            #region[ashlands_mage]
            {
                ItemManager.Item graveyard_ashlands_mage = new("brisaria", "RD_totem_inv_ashlands_mage", "assets")
                {
                    Configurable = ItemManager.Configurability.Recipe
                };
                graveyard_ashlands_mage.EnabledStatsConfigs.Add("Health Cost");
                graveyard_ashlands_mage.EnabledStatsConfigs.Add("Health Cost Percentage");
                graveyard_ashlands_mage.EnabledStatsConfigs.Add("Eitr Cost");
                graveyard_ashlands_mage.Crafting.Add("RD_necromancer_table_02", 1);
                // The requirements, station and level are identical to the ashlands totem, so the
                // two blocks differ only in prefab. A cost change meant for both has to be made in
                // both blocks.
                graveyard_ashlands_mage.RequiredItems.Add("ShieldCore", 2, 0);
                graveyard_ashlands_mage.RequiredItems.Add("YggdrasilWood", 24, 0);
                graveyard_ashlands_mage.RequiredItems.Add("FlametalNew", 12, 0);
                graveyard_ashlands_mage.RequiredItems.Add("CharredBone", 12, 0);
                graveyard_ashlands_mage.RequiredUpgradeItems.Add("YggdrasilWood", 11, 0);
                graveyard_ashlands_mage.RequiredUpgradeItems.Add("FlametalNew", 6, 0);
                graveyard_ashlands_mage.RequiredUpgradeItems.Add("CharredBone", 6, 0);
                // Last shader registration. A new tier needs its own brace block with the same
                // steps and a prefab name that exists in the bundle.
                PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(graveyard_ashlands_mage.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            }
            #endregion

        }
    }
}
