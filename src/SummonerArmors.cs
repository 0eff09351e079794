/*
 * Registers armor and food items with ItemManager, loading every prefab from the rd_armor asset
 * bundle. SummonerArmors.Register builds seven tiers of four armor pieces each, and
 * SummonerFood.Register builds six consumables; the two methods share no state, so either can run
 * without the other. Every item goes through the same steps in the same order: construct the Item
 * from bundle and prefab name, mark recipe and stats as configurable, attach a crafting station
 * and level, fill its craft and upgrade costs, then hand the loaded Prefab to PieceManager's
 * material replacer. Armor tiers advance by station name and station level, while food uses the
 * game's inventory and cauldron stations and yields five per craft.
 */
using ItemManager;
using PieceManager;


namespace Vikings_Summoner
{
    /// <summary>
    /// No field keeps the created Item objects; each one lives only in a local of Register, so
    /// nothing in this class can reach or adjust an item once Register has returned.
    /// </summary>
    internal static class SummonerArmors
    {
        /// <summary>
        /// Builds 28 pieces in tier order meadows, black forest, swamp, mountain, plains,
        /// mistlands, ashlands, four per tier. The station gates the tiers: RD_necromancer_table at
        /// level 1 for the first two tiers, the same table at level 2 for swamp and mountain, then
        /// RD_necromancer_table_02 at level 1 from plains onward. Each piece's block touches only
        /// its own local, so blocks can be reordered or removed without changing any other piece's
        /// costs.
        /// </summary>
        public static void Register()
        {
            
            // Hood
            Item meadowshood = new("rd_armor", "RD_inv_chest_meadows");
            
            // The bitwise OR combines both flags, so ItemManager exposes the recipe and the item
            // stats as config entries rather than only one of them. Every item in this file uses
            // this same pair.
            meadowshood.Configurable = Configurability.Recipe | Configurability.Stats;
            // The second argument is the minimum station level. The station is named by string
            // rather than by a CraftingTable value, so a misspelled name compiles without error
            // and is only noticed when the recipe fails to find its station.
            meadowshood.Crafting.Add("RD_necromancer_table", 1);
            // RequiredItems is the one-time cost of the first craft. At 10 DeerHide and 10
            // LeatherScraps, the hood is the most expensive meadows piece; the mask, legs and cape
            // take 4, 8 and 6 of each.
            meadowshood.RequiredItems.Add("DeerHide", 10);
            meadowshood.RequiredItems.Add("LeatherScraps", 10);
            
            // RequiredUpgradeItems holds the per-level amount. In the game's requirement scaling
            // an upgrade to quality q costs (q - 1) times this amount: quality 2 needs 2 DeerHide,
            // and quality 3 needs 4.
            meadowshood.RequiredUpgradeItems.Add("DeerHide", 2);
            meadowshood.RequiredUpgradeItems.Add("LeatherScraps", 2);
            // BoneFragments appears only in the upgrade list. The first hood can therefore be
            // crafted without any, but every upgrade step needs them.
            meadowshood.RequiredUpgradeItems.Add("BoneFragments", 2);
            // This call needs Prefab, which the constructor above has already loaded from the
            // bundle, so it must come after the Item is built. It registers the prefab with
            // PieceManager's material replacer in UseUnityShader mode.
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(meadowshood.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            
            // Mask
            Item meadowsmask = new("rd_armor", "RD_inv_helmet_meadows");
            
            // The mask is the cheapest meadows piece. Across the full set, the first crafts total
            // 28 DeerHide and 28 LeatherScraps (10 + 4 + 8 + 6 of each).
            meadowsmask.Configurable = Configurability.Recipe | Configurability.Stats;
            meadowsmask.Crafting.Add("RD_necromancer_table", 1);
            meadowsmask.RequiredItems.Add("DeerHide", 4);
            meadowsmask.RequiredItems.Add("LeatherScraps", 4);
            
            // All four meadows pieces share an identical upgrade list of 2 DeerHide, 2
            // LeatherScraps and 2 BoneFragments. Upgrade cost therefore does not grow with the
            // piece's craft cost in this tier.
            meadowsmask.RequiredUpgradeItems.Add("DeerHide", 2);
            meadowsmask.RequiredUpgradeItems.Add("LeatherScraps", 2);
            meadowsmask.RequiredUpgradeItems.Add("BoneFragments", 2);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(meadowsmask.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            
            // gloves
            Item meadowsgloves = new("rd_armor", "RD_inv_legs_meadows");
            
            // The prefab name follows the same legs pattern as the legs piece of every later tier,
            // whatever the local variable is called.
            meadowsgloves.Configurable = Configurability.Recipe | Configurability.Stats;
            meadowsgloves.Crafting.Add("RD_necromancer_table", 1);
            meadowsgloves.RequiredItems.Add("DeerHide", 8);
            meadowsgloves.RequiredItems.Add("LeatherScraps", 8);
            
            meadowsgloves.RequiredUpgradeItems.Add("DeerHide", 2);
            meadowsgloves.RequiredUpgradeItems.Add("LeatherScraps", 2);
            meadowsgloves.RequiredUpgradeItems.Add("BoneFragments", 2);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(meadowsgloves.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            
            // cape
            Item meadowscape = new("rd_armor", "RD_inv_cape_meadows");
            
            meadowscape.Configurable = Configurability.Recipe | Configurability.Stats;
            // All meadows pieces require level 1 of the first necromancer table. A player can
            // therefore craft the whole tier as soon as that table exists.
            meadowscape.Crafting.Add("RD_necromancer_table", 1);
            meadowscape.RequiredItems.Add("DeerHide", 6);
            meadowscape.RequiredItems.Add("LeatherScraps", 6);
            
            meadowscape.RequiredUpgradeItems.Add("DeerHide", 2);
            meadowscape.RequiredUpgradeItems.Add("LeatherScraps", 2);
            meadowscape.RequiredUpgradeItems.Add("BoneFragments", 2);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(meadowscape.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            
            
            // ---------> Black Forest <--------------
            
            // Mask
            Item blackmask = new("rd_armor", "RD_inv_helmet_bforest");
            
            // Black forest keeps the first table at level 1. Its pieces switch to TrollHide,
            // BoneFragments and Bronze, so no material carries over from the meadows recipes
            // except BoneFragments, which meadows used only for upgrades.
            blackmask.Configurable = Configurability.Recipe | Configurability.Stats;
            blackmask.Crafting.Add("RD_necromancer_table", 1);
            // Full-set first crafts total 14 TrollHide (4 + 4 + 4 + 2), 24 BoneFragments (6 + 8 +
            // 6 + 4) and 17 Bronze (5 + 5 + 5 + 2).
            blackmask.RequiredItems.Add("TrollHide", 4);
            blackmask.RequiredItems.Add("BoneFragments", 6);
            blackmask.RequiredItems.Add("Bronze", 5);
            
            // TrollHide and Bronze stay flat at 1 and 2 per level on the mask, hood and legs. Only
            // the BoneFragments amount differs between those pieces.
            blackmask.RequiredUpgradeItems.Add("TrollHide", 1);
            blackmask.RequiredUpgradeItems.Add("BoneFragments", 2);
            blackmask.RequiredUpgradeItems.Add("Bronze", 2);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(blackmask.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            
            // Hood
            Item blackhood = new("rd_armor", "RD_inv_chest_bforest");
            
            blackhood.Configurable = Configurability.Recipe | Configurability.Stats;
            blackhood.Crafting.Add("RD_necromancer_table", 1);
            blackhood.RequiredItems.Add("TrollHide", 4);
            blackhood.RequiredItems.Add("BoneFragments", 8);
            blackhood.RequiredItems.Add("Bronze", 5);
            
            blackhood.RequiredUpgradeItems.Add("TrollHide", 1);
            // BoneFragments per upgrade level is 2 for the mask, 3 for the hood and 4 for the
            // legs. Upgrading the legs to quality 3 therefore takes 8 BoneFragments.
            blackhood.RequiredUpgradeItems.Add("BoneFragments", 3);
            blackhood.RequiredUpgradeItems.Add("Bronze", 2);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(blackhood.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            
            // gloves
            Item blackgloves = new("rd_armor", "RD_inv_legs_bforest");
            
            blackgloves.Configurable = Configurability.Recipe | Configurability.Stats;
            blackgloves.Crafting.Add("RD_necromancer_table", 1);
            blackgloves.RequiredItems.Add("TrollHide", 4);
            blackgloves.RequiredItems.Add("BoneFragments", 6);
            blackgloves.RequiredItems.Add("Bronze", 5);
            
            blackgloves.RequiredUpgradeItems.Add("TrollHide", 1);
            blackgloves.RequiredUpgradeItems.Add("BoneFragments", 4);
            blackgloves.RequiredUpgradeItems.Add("Bronze", 2);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(blackgloves.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            
            // cape
            Item blackcape = new("rd_armor", "RD_inv_cape_bforest");
            
            blackcape.Configurable = Configurability.Recipe | Configurability.Stats;
            blackcape.Crafting.Add("RD_necromancer_table", 1);
            // The cape is the cheapest piece of this tier to craft and upgrade. Its Bronze upgrade
            // amount is 1, half that of the other three pieces.
            blackcape.RequiredItems.Add("TrollHide", 2);
            blackcape.RequiredItems.Add("BoneFragments", 4);
            blackcape.RequiredItems.Add("Bronze", 2);
            
            blackcape.RequiredUpgradeItems.Add("TrollHide", 1);
            blackcape.RequiredUpgradeItems.Add("BoneFragments", 2);
            blackcape.RequiredUpgradeItems.Add("Bronze", 1);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(blackcape.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            
            
            // ---------> Swamp <--------------
            
            // HElmet
            Item swamphelmet = new("rd_armor", "RD_inv_helmet_swamp");
            
            swamphelmet.Configurable = Configurability.Recipe | Configurability.Stats;
            // Level 2 of the same table gates this tier. A level-1 table that could craft every
            // piece of the two earlier tiers cannot craft any swamp piece.
            swamphelmet.Crafting.Add("RD_necromancer_table",2);
            swamphelmet.RequiredItems.Add("Iron", 10);
            swamphelmet.RequiredItems.Add("ElderBark", 10);
            swamphelmet.RequiredItems.Add("Entrails", 6);
            
            // The helmet upgrades with more ElderBark (6) but less Iron (2) than the chest and
            // legs, which take 4 ElderBark and 3 Iron per level.
            swamphelmet.RequiredUpgradeItems.Add("Iron", 2);
            swamphelmet.RequiredUpgradeItems.Add("ElderBark", 6);
            swamphelmet.RequiredUpgradeItems.Add("Entrails", 3);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(swamphelmet.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            
            // Chest
            Item swampchest = new("rd_armor", "RD_inv_chest_swamp");
            
            swampchest.Configurable = Configurability.Recipe | Configurability.Stats;
            swampchest.Crafting.Add("RD_necromancer_table",2);
            // The chest and legs use identical lists. Changing one without the other makes their
            // costs diverge.
            swampchest.RequiredItems.Add("Iron", 12);
            swampchest.RequiredItems.Add("ElderBark", 8);
            swampchest.RequiredItems.Add("Entrails", 8);
            
            swampchest.RequiredUpgradeItems.Add("Iron", 3);
            swampchest.RequiredUpgradeItems.Add("ElderBark", 4);
            swampchest.RequiredUpgradeItems.Add("Entrails", 4);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(swampchest.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            
            // Legs
            Item swamplegs = new("rd_armor", "RD_inv_legs_swamp");
            
            swamplegs.Configurable = Configurability.Recipe | Configurability.Stats;
            swamplegs.Crafting.Add("RD_necromancer_table",2);
            swamplegs.RequiredItems.Add("Iron", 12);
            swamplegs.RequiredItems.Add("ElderBark", 8);
            swamplegs.RequiredItems.Add("Entrails", 8);
            
            swamplegs.RequiredUpgradeItems.Add("Iron", 3);
            swamplegs.RequiredUpgradeItems.Add("ElderBark", 4);
            swamplegs.RequiredUpgradeItems.Add("Entrails", 4);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(swamplegs.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            
            // Cape
            Item swampcape = new("rd_armor", "RD_inv_cape_swamp");
            
            swampcape.Configurable = Configurability.Recipe | Configurability.Stats;
            swampcape.Crafting.Add("RD_necromancer_table",2);
            // The cape is the only swamp piece without Iron. Full-set first crafts total 34 Iron
            // (10 + 12 + 12), 30 ElderBark (10 + 8 + 8 + 4) and 28 Entrails (6 + 8 + 8 + 6).
            swampcape.RequiredItems.Add("ElderBark", 4);
            swampcape.RequiredItems.Add("Entrails", 6);
            
            swampcape.RequiredUpgradeItems.Add("ElderBark", 2);
            swampcape.RequiredUpgradeItems.Add("Entrails", 2);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(swampcape.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            
            // ---------> Mountain <--------------
            
            // Helmet
            Item mountainhelmet = new("rd_armor", "RD_inv_helmet_mountain");
            
            mountainhelmet.Configurable = Configurability.Recipe | Configurability.Stats;
            // Mountain stays on table level 2, the same gate as swamp. Progression between these
            // two tiers comes only from the materials.
            mountainhelmet.Crafting.Add("RD_necromancer_table",2);
            // WolfFang appears only in the craft list, so it is a one-time cost. No upgrade level
            // asks for more.
            mountainhelmet.RequiredItems.Add("WolfFang", 3);
            mountainhelmet.RequiredItems.Add("WolfPelt", 10);
            mountainhelmet.RequiredItems.Add("FreezeGland", 6);
            mountainhelmet.RequiredItems.Add("TrollHide", 6);
            
            // Upgrading the helmet to quality 3 needs 12 WolfPelt, 4 FreezeGland and 8 TrollHide,
            // which is twice each per-level amount.
            mountainhelmet.RequiredUpgradeItems.Add("WolfPelt", 6);
            mountainhelmet.RequiredUpgradeItems.Add("FreezeGland", 2);
            mountainhelmet.RequiredUpgradeItems.Add("TrollHide", 4);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(mountainhelmet.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            
            // Chest
            Item mountainchest = new("rd_armor", "RD_inv_chest_mountain");
            
            mountainchest.Configurable = Configurability.Recipe | Configurability.Stats;
            mountainchest.Crafting.Add("RD_necromancer_table",2);
            // WolfClaw, like WolfFang on the helmet, is charged only once on the first craft. The
            // chest also reuses DeerHide from the meadows tier.
            mountainchest.RequiredItems.Add("WolfClaw", 3);
            mountainchest.RequiredItems.Add("WolfPelt", 14);
            mountainchest.RequiredItems.Add("Silver", 18);
            mountainchest.RequiredItems.Add("DeerHide", 12);
            
            mountainchest.RequiredUpgradeItems.Add("WolfPelt", 6);
            mountainchest.RequiredUpgradeItems.Add("Silver", 8);
            mountainchest.RequiredUpgradeItems.Add("DeerHide", 6);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(mountainchest.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            
            // Legs
            Item mountainlegs = new("rd_armor", "RD_inv_legs_mountain");
            
            mountainlegs.Configurable = Configurability.Recipe | Configurability.Stats;
            mountainlegs.Crafting.Add("RD_necromancer_table",2);
            mountainlegs.RequiredItems.Add("WolfClaw", 3);
            mountainlegs.RequiredItems.Add("WolfPelt", 12);
            // Full-set first crafts total 48 WolfPelt (10 + 14 + 12 + 12) and 48 Silver (18 + 24 +
            // 6). The legs alone take half of that Silver.
            mountainlegs.RequiredItems.Add("Silver", 24);
            mountainlegs.RequiredItems.Add("DeerHide", 16);
            
            mountainlegs.RequiredUpgradeItems.Add("WolfPelt", 6);
            mountainlegs.RequiredUpgradeItems.Add("Silver", 12);
            mountainlegs.RequiredUpgradeItems.Add("DeerHide", 8);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(mountainlegs.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            
            // Cape
            Item mountaincape = new("rd_armor", "RD_inv_cape_mountain");
            
            mountaincape.Configurable = Configurability.Recipe | Configurability.Stats;
            mountaincape.Crafting.Add("RD_necromancer_table",2);
            mountaincape.RequiredItems.Add("WolfPelt", 12);
            // The cape mixes WolfPelt and Silver with FreezeGland, which otherwise appears only on
            // the helmet. Its upgrade list keeps all three of its craft materials.
            mountaincape.RequiredItems.Add("Silver",6);
            mountaincape.RequiredItems.Add("FreezeGland", 6);
            
            mountaincape.RequiredUpgradeItems.Add("WolfPelt", 6);
            mountaincape.RequiredUpgradeItems.Add("Silver",4);
            mountaincape.RequiredUpgradeItems.Add("FreezeGland", 2);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(mountaincape.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            
            // ---------> Plains <--------------
            
            // Helmet
            Item plainshelmet = new("rd_armor", "RD_inv_helmet_plains");
            
            plainshelmet.Configurable = Configurability.Recipe | Configurability.Stats;
            // From plains onward the station changes to the second table at level 1. Meeting this
            // recipe therefore depends on which table exists, not on upgrading the first one
            // further.
            plainshelmet.Crafting.Add("RD_necromancer_table_02",1);
            // Every plains upgrade amount is exactly half of the matching craft amount; for
            // example, the helmet takes 16 BlackMetal to craft and 8 per upgrade level.
            plainshelmet.RequiredItems.Add("BlackMetal", 16);
            plainshelmet.RequiredItems.Add("LoxPelt", 8);
            plainshelmet.RequiredItems.Add("LinenThread", 6);
            plainshelmet.RequiredItems.Add("JuteRed", 4);
            
            plainshelmet.RequiredUpgradeItems.Add("BlackMetal", 8);
            plainshelmet.RequiredUpgradeItems.Add("LoxPelt", 4);
            plainshelmet.RequiredUpgradeItems.Add("LinenThread", 3);
            plainshelmet.RequiredUpgradeItems.Add("JuteRed", 2);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(plainshelmet.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            
            // Chest
            Item plainschest = new("rd_armor", "RD_inv_chest_plains");
            
            plainschest.Configurable = Configurability.Recipe | Configurability.Stats;
            plainschest.Crafting.Add("RD_necromancer_table_02",1);
            // The chest and legs use identical lists. Full-set first crafts total 72 BlackMetal
            // (16 + 24 + 24 + 8).
            plainschest.RequiredItems.Add("BlackMetal", 24);
            plainschest.RequiredItems.Add("LoxPelt", 12);
            plainschest.RequiredItems.Add("LinenThread", 12);
            plainschest.RequiredItems.Add("JuteRed", 4);
            
            plainschest.RequiredUpgradeItems.Add("BlackMetal", 12);
            plainschest.RequiredUpgradeItems.Add("LoxPelt", 6);
            plainschest.RequiredUpgradeItems.Add("LinenThread", 6);
            plainschest.RequiredUpgradeItems.Add("JuteRed", 2);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(plainschest.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            
            // Legs
            Item plainslegs = new("rd_armor", "RD_inv_legs_plains");
            
            plainslegs.Configurable = Configurability.Recipe | Configurability.Stats;
            plainslegs.Crafting.Add("RD_necromancer_table_02",1);
            plainslegs.RequiredItems.Add("BlackMetal", 24);
            plainslegs.RequiredItems.Add("LoxPelt", 12);
            plainslegs.RequiredItems.Add("LinenThread", 12);
            plainslegs.RequiredItems.Add("JuteRed", 4);
            
            plainslegs.RequiredUpgradeItems.Add("BlackMetal", 12);
            plainslegs.RequiredUpgradeItems.Add("LoxPelt", 6);
            plainslegs.RequiredUpgradeItems.Add("LinenThread", 6);
            plainslegs.RequiredUpgradeItems.Add("JuteRed", 2);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(plainslegs.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            
            // Cape
            Item plainscape = new("rd_armor", "RD_inv_cape_plains");
            
            plainscape.Configurable = Configurability.Recipe | Configurability.Stats;
            plainscape.Crafting.Add("RD_necromancer_table_02",1);
            // The cape's JuteRed upgrade amount of 1 is the smallest in the plains tier; quality 4
            // would need 3 JuteRed.
            plainscape.RequiredItems.Add("BlackMetal", 8);
            plainscape.RequiredItems.Add("LoxPelt", 6);
            plainscape.RequiredItems.Add("LinenThread", 8);
            plainscape.RequiredItems.Add("JuteRed", 2);
            
            plainscape.RequiredUpgradeItems.Add("BlackMetal", 4);
            plainscape.RequiredUpgradeItems.Add("LoxPelt", 2);
            plainscape.RequiredUpgradeItems.Add("LinenThread", 4);
            plainscape.RequiredUpgradeItems.Add("JuteRed", 1);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(plainscape.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            
            
            // ---------> Mistlands <--------------
            
            // Helmet
            Item misthelmet = new("rd_armor", "RD_inv_helmet_mistlands");
            
            misthelmet.Configurable = Configurability.Recipe | Configurability.Stats;
            // Mistlands shares the second table and level with plains, so both tiers become
            // craftable together.
            misthelmet.Crafting.Add("RD_necromancer_table_02",1);
            // LinenThread is charged only on the helmet's first craft. Its upgrades use ScaleHide,
            // Carapace and Eitr alone.
            misthelmet.RequiredItems.Add("LinenThread", 16);
            misthelmet.RequiredItems.Add("ScaleHide", 12);
            misthelmet.RequiredItems.Add("Carapace", 8);
            misthelmet.RequiredItems.Add("Eitr", 14);
            
            misthelmet.RequiredUpgradeItems.Add("ScaleHide", 6);
            misthelmet.RequiredUpgradeItems.Add("Carapace", 4);
            misthelmet.RequiredUpgradeItems.Add("Eitr", 8);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(misthelmet.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            
            // Chest
            Item mistchest = new("rd_armor", "RD_inv_chest_mistlands");
            
            mistchest.Configurable = Configurability.Recipe | Configurability.Stats;
            mistchest.Crafting.Add("RD_necromancer_table_02",1);
            // Mandible is a one-time craft cost on the chest, legs and cape. Full-set first crafts
            // total 70 Eitr (14 + 22 + 22 + 12).
            mistchest.RequiredItems.Add("Mandible", 8);
            mistchest.RequiredItems.Add("ScaleHide", 18);
            mistchest.RequiredItems.Add("Carapace", 16);
            mistchest.RequiredItems.Add("Eitr",22);
            
            // The chest's Eitr upgrade amount of 11 is half of its craft amount of 22. Quality 3
            // therefore costs 22 Eitr, the same as the first craft.
            mistchest.RequiredUpgradeItems.Add("ScaleHide", 9);
            mistchest.RequiredUpgradeItems.Add("Carapace", 8);
            mistchest.RequiredUpgradeItems.Add("Eitr", 11);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(mistchest.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            
            // Legs
            Item mistlegs = new("rd_armor", "RD_inv_legs_mistlands");
            
            mistlegs.Configurable = Configurability.Recipe | Configurability.Stats;
            mistlegs.Crafting.Add("RD_necromancer_table_02",1);
            mistlegs.RequiredItems.Add("Mandible", 8);
            mistlegs.RequiredItems.Add("ScaleHide", 18);
            mistlegs.RequiredItems.Add("Carapace", 16);
            mistlegs.RequiredItems.Add("Eitr",22);
            
            mistlegs.RequiredUpgradeItems.Add("ScaleHide", 9);
            mistlegs.RequiredUpgradeItems.Add("Carapace", 8);
            mistlegs.RequiredUpgradeItems.Add("Eitr", 11);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(mistlegs.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            
            // Cape
            Item mistcape = new("rd_armor", "RD_inv_cape_mistlands");
            
            mistcape.Configurable = Configurability.Recipe | Configurability.Stats;
            mistcape.Crafting.Add("RD_necromancer_table_02",1);
            // The cape's costs are roughly half those of the chest, with 2 Mandible against 8 for
            // the chest.
            mistcape.RequiredItems.Add("Mandible", 2);
            mistcape.RequiredItems.Add("ScaleHide", 8);
            mistcape.RequiredItems.Add("Carapace", 8);
            mistcape.RequiredItems.Add("Eitr",12);
            
            mistcape.RequiredUpgradeItems.Add("ScaleHide", 4);
            mistcape.RequiredUpgradeItems.Add("Carapace", 4);
            mistcape.RequiredUpgradeItems.Add("Eitr", 6);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(mistcape.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            
            // ---------> Ashlands <--------------
            
            // Helmet
            Item ashhelmet = new("rd_armor", "RD_inv_helmet_ashlands");
            
            ashhelmet.Configurable = Configurability.Recipe | Configurability.Stats;
            // Ashlands is the last tier and still uses the second table at level 1. Station level
            // does not separate it from plains or mistlands.
            ashhelmet.Crafting.Add("RD_necromancer_table_02",1);
            // Each ashlands piece takes exactly 1 GemstoneRed on its first craft and none on
            // upgrades, so the full set needs 4.
            ashhelmet.RequiredItems.Add("GemstoneRed", 1);
            ashhelmet.RequiredItems.Add("AskHide", 8);
            ashhelmet.RequiredItems.Add("CelestialFeather", 4);
            ashhelmet.RequiredItems.Add("FlametalNew", 8);
            
            ashhelmet.RequiredUpgradeItems.Add("AskHide", 4);
            ashhelmet.RequiredUpgradeItems.Add("CelestialFeather", 2);
            ashhelmet.RequiredUpgradeItems.Add("FlametalNew", 4);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(ashhelmet.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            
            // Chest
            Item ashchest = new("rd_armor", "RD_inv_chest_ashlands");
            
            ashchest.Configurable = Configurability.Recipe | Configurability.Stats;
            ashchest.Crafting.Add("RD_necromancer_table_02",1);
            ashchest.RequiredItems.Add("GemstoneRed", 1);
            // Full-set first crafts total 70 AskHide (8 + 28 + 28 + 6) and 72 FlametalNew (8 + 26
            // + 26 + 12).
            ashchest.RequiredItems.Add("AskHide", 28);
            ashchest.RequiredItems.Add("CharredBone", 16);
            ashchest.RequiredItems.Add("FlametalNew",26);
            
            // The chest and legs upgrade with 14 AskHide and 14 FlametalNew per level. Quality 3
            // takes 28 of each, more than the first craft's 26 FlametalNew.
            ashchest.RequiredUpgradeItems.Add("AskHide", 14);
            ashchest.RequiredUpgradeItems.Add("CharredBone", 8);
            ashchest.RequiredUpgradeItems.Add("FlametalNew", 14);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(ashchest.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            
            // Legs
            Item ashlegs = new("rd_armor", "RD_inv_legs_ashlands");
            
            ashlegs.Configurable = Configurability.Recipe | Configurability.Stats;
            ashlegs.Crafting.Add("RD_necromancer_table_02",1);
            ashlegs.RequiredItems.Add("GemstoneRed", 1);
            ashlegs.RequiredItems.Add("AskHide", 28);
            ashlegs.RequiredItems.Add("CharredBone", 16);
            ashlegs.RequiredItems.Add("FlametalNew",26);
            
            ashlegs.RequiredUpgradeItems.Add("AskHide", 14);
            ashlegs.RequiredUpgradeItems.Add("CharredBone", 8);
            ashlegs.RequiredUpgradeItems.Add("FlametalNew", 14);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(ashlegs.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            
            // Cape
            Item ashcape = new("rd_armor", "RD_inv_cape_ashlands");
            
            ashcape.Configurable = Configurability.Recipe | Configurability.Stats;
            ashcape.Crafting.Add("RD_necromancer_table_02",1);
            ashcape.RequiredItems.Add("GemstoneRed", 1);
            ashcape.RequiredItems.Add("AskHide", 6);
            // The cape shares CelestialFeather with the helmet instead of the CharredBone used by
            // the chest and legs. Its CelestialFeather upgrade amount of 4 is two thirds of its
            // craft amount.
            ashcape.RequiredItems.Add("CelestialFeather", 6);
            ashcape.RequiredItems.Add("FlametalNew",12);
            
            ashcape.RequiredUpgradeItems.Add("AskHide", 3);
            ashcape.RequiredUpgradeItems.Add("CelestialFeather",4);
            ashcape.RequiredUpgradeItems.Add("FlametalNew", 6);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(ashcape.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
        }
    }
    /// <summary>
    /// Holds a single static entry point for consumables. Its items load from the same rd_armor
    /// bundle as the armor.
    /// </summary>
    internal static class SummonerFood {
        /// <summary>
        /// Builds six food items. Unlike the armor, each one uses a game CraftingTable value rather
        /// than a station name string, sets CraftAmount, and has no upgrade list.
        /// </summary>
        public static void Register()
        {
            Item patty = new("rd_armor", "RD_meat_patty");
            patty.Configurable = Configurability.Recipe | Configurability.Stats;
            // Inventory crafting needs no station nearby. Only the patty and the mead use it; the
            // other four items need the cauldron.
            patty.Crafting.Add(CraftingTable.Inventory, 1);
            // CraftAmount of 5 means one craft consumes 2 RawMeat and 4 Dandelion and yields 5
            // patties, or 0.4 RawMeat and 0.8 Dandelion per patty.
            patty.CraftAmount = 5;
            patty.RequiredItems.Add("RawMeat", 2);
            patty.RequiredItems.Add("Dandelion", 4);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(patty.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            
            Item mead = new("rd_armor", "RD_fruit_mead");
            mead.Configurable = Configurability.Recipe | Configurability.Stats;
            mead.Crafting.Add(CraftingTable.Inventory, 1);
            mead.CraftAmount = 5;
            // The mead takes 12 ingredients per craft, 4 of each of three kinds, for 5 servings.
            mead.RequiredItems.Add("Blueberries", 4);
            mead.RequiredItems.Add("Raspberry", 4);
            mead.RequiredItems.Add("Mushroom", 4);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(mead.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            

            Item roast = new("rd_armor", "RD_roast_meat");
            roast.Configurable = Configurability.Recipe | Configurability.Stats;
            // The cauldron is named through the enum, so a typo here fails to compile instead of
            // failing at recipe lookup like the armor stations.
            roast.Crafting.Add(CraftingTable.Cauldron, 1);
            roast.CraftAmount = 5;
            roast.RequiredItems.Add("DeerMeat", 2);
            roast.RequiredItems.Add("Dandelion", 4);
            roast.RequiredItems.Add("Thistle", 4);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(roast.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            
            Item blood_sausage = new("rd_armor", "RD_blood_sausage");
            blood_sausage.Configurable = Configurability.Recipe | Configurability.Stats;
            blood_sausage.Crafting.Add(CraftingTable.Cauldron, 1);
            blood_sausage.CraftAmount = 5;
            blood_sausage.RequiredItems.Add("Entrails", 4);
            blood_sausage.RequiredItems.Add("RawMeat", 1);
            // With a yield of 5, one craft of 4 Entrails, 1 RawMeat and 2 Bloodbag gives five
            // sausages. The sausage is the only food here that uses Entrails, which the swamp
            // armor also consumes.
            blood_sausage.RequiredItems.Add("Bloodbag", 2);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(blood_sausage.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            
            Item stew = new("rd_armor", "RD_meat_stew");
            stew.Configurable = Configurability.Recipe | Configurability.Stats;
            stew.Crafting.Add(CraftingTable.Cauldron, 1);
            stew.CraftAmount = 5;
            // The stew has the largest ingredient list, 16 items across four kinds, for one batch
            // of 5.
            stew.RequiredItems.Add("WolfMeat", 6);
            stew.RequiredItems.Add("Onion", 4);
            stew.RequiredItems.Add("Carrot", 4);
            stew.RequiredItems.Add("MushroomYellow", 2);
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(stew.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
            

            // The local name does not match the prefab; the Item is registered under RD_meatball
            // regardless of the variable name.
            Item sweet = new("rd_armor", "RD_meatball");
            sweet.Configurable = Configurability.Recipe | Configurability.Stats;
            sweet.Crafting.Add(CraftingTable.Cauldron, 1);
            sweet.CraftAmount = 5;
            sweet.RequiredItems.Add("LoxMeat", 2);
            sweet.RequiredItems.Add("BarleyFlour", 4);
            sweet.RequiredItems.Add("Cloudberry", 2);
            sweet.RequiredItems.Add("Raspberry", 2);
            // Every food ends with the same shader registration as the armor. Each registration
            // follows construction because it reads the Prefab that the constructor has loaded.
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(sweet.Prefab,PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
        }
    }
    
}
