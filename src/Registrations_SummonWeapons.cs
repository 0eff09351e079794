/*
 * Loads a list of equipment prefabs from the rd_armor bundle through ItemManager and queues each
 * for PieceManager's UseUnityShader swap. Every Item is marked Configurability.Disabled and gets
 * no crafting station or required items here, so the only effects are loading the items and
 * registering their shader swap. Each block takes the same two steps: construct the Item, then
 * pass its Prefab to RegisterGameObjectForShaderSwap. The swap call reads from the Item, so it
 * must follow its constructor. The local variables are discarded when the method returns.
 */
using ItemManager;

namespace Vikings_Summoner
{
    internal static class Registrations_SummonWeapons
    {
        /// <summary>
        /// Takes no input and returns nothing; calling it again constructs Item objects for the
        /// same prefab names a second time.
        /// </summary>
        public static void RegisterSummonWeapons()
        {
            // Configurability.Disabled sets neither the Recipe nor the Stats flag the staffs use,
            // so ItemManager exposes no config for this item.
            var RD_skeleton_bronze_mace_inv = new Item("rd_armor", "RD_skeleton_bronze_mace_inv", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            // Prefab is read from the Item just built, so this call has to stay after the
            // constructor; the same holds for every swap call below.
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(RD_skeleton_bronze_mace_inv.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var RD_skeleton_bronze_sword_inv = new Item("rd_armor", "RD_skeleton_bronze_sword_inv", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(RD_skeleton_bronze_sword_inv.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var RD_skeleton_wood_shield_inv = new Item("rd_armor", "RD_skeleton_wood_shield_inv", "assets")
            {
                Configurable = Configurability.Disabled
            };
            // The wood shield's initializer has no trailing comma, which C# accepts either way;
            // the setting is still Disabled.
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(RD_skeleton_wood_shield_inv.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var RD_skeleton_iron_mace_inv = new Item("rd_armor", "RD_skeleton_iron_mace_inv", "assets")
            {
                Configurable = Configurability.Disabled
            };
            // Same form as the shield, with no trailing comma; this starts the iron pair that
            // mirrors the bronze mace and sword.
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(RD_skeleton_iron_mace_inv.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var RD_skeleton_iron_sword_inv = new Item("rd_armor", "RD_skeleton_iron_sword_inv", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(RD_skeleton_iron_sword_inv.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var Ghost_attack_bforest = new Item("rd_armor", "Ghost_attack_bforest", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            // Ghost_attack_bforest keeps its variable name identical to the prefab string, as most
            // entries do; the few exceptions are noted below.
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(Ghost_attack_bforest.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var RD_draugr_bow_inv = new Item("rd_armor", "RD_draugr_bow_inv", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            // RD_draugr_bow_inv gets no Crafting or RequiredItems calls, like every entry in this
            // method.
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(RD_draugr_bow_inv.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var RD_draugrelite_sword_inv = new Item("rd_armor", "RD_draugrelite_sword_inv", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            // RD_draugrelite_sword_inv and the mace after it share the draugrelite stem but are
            // separate Items.
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(RD_draugrelite_sword_inv.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var RD_draugrelite_mace_inv = new Item("rd_armor", "RD_draugrelite_mace_inv", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(RD_draugrelite_mace_inv.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var valkyrie_claws = new Item("rd_armor", "valkyrie_claws", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            // valkyrie_claws is the first of three valkyrie_ prefabs; each is a separate Item with
            // its own swap call.
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(valkyrie_claws.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var valkyrie_spin = new Item("rd_armor", "valkyrie_spin", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(valkyrie_spin.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var valkyrie_spit = new Item("rd_armor", "valkyrie_spit", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(valkyrie_spit.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var RD_skeleton_hildir_firenova = new Item("rd_armor", "RD_skeleton_hildir_firenova_rd_armor", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            // Here the variable is RD_skeleton_hildir_firenova, but the prefab looked up is
            // RD_skeleton_hildir_firenova_rd_armor. Renaming the variable is harmless; changing
            // the string changes which asset loads.
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(RD_skeleton_hildir_firenova.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var RD_skeleton_hildir_sword = new Item("rd_armor", "RD_skeleton_hildir_sword_rd_armor", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            // Same suffix rule as the firenova: the bundle name ends in _rd_armor while the
            // variable does not.
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(RD_skeleton_hildir_sword.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var unbjorn_bite_plains = new Item("rd_armor", "unbjorn_bite_plains", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            // Six unbjorn_ prefabs ending in _plains start here; none is renamed between variable
            // and prefab string.
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(unbjorn_bite_plains.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var unbjorn_claws_plains = new Item("rd_armor", "unbjorn_claws_plains", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(unbjorn_claws_plains.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var unbjorn_slam_plains = new Item("rd_armor", "unbjorn_slam_plains", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(unbjorn_slam_plains.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var unbjorn_swipe_combo_plains = new Item("rd_armor", "unbjorn_swipe_combo_plains", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            // unbjorn_swipe_combo_plains is a prefab of its own, registered apart from the left
            // and right swipes that follow.
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(unbjorn_swipe_combo_plains.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var unbjorn_swipe_l_plains = new Item("rd_armor", "unbjorn_swipe_l_plains", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(unbjorn_swipe_l_plains.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var unbjorn_swipe_r_plains = new Item("rd_armor", "unbjorn_swipe_r_plains", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            // Last of the six unbjorn_ entries.
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(unbjorn_swipe_r_plains.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var Charred_Breastplate_archer = new Item("rd_armor", "Charred_Breastplate_archer", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            // Charred_Breastplate_archer opens a set of three archer-suffixed Charred_ prefabs,
            // followed by two bows.
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(Charred_Breastplate_archer.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var Charred_Helmet_archer = new Item("rd_armor", "Charred_Helmet_archer", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(Charred_Helmet_archer.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var Charred_HipCloth_archer = new Item("rd_armor", "Charred_HipCloth_archer", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(Charred_HipCloth_archer.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var Charred_bow_normal = new Item("rd_armor", "charred_bow_rd_armor", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            // The variable Charred_bow_normal loads charred_bow_rd_armor. The names differ in
            // case, in the word normal and in the suffix, so search by the string when tracing the
            // asset.
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(Charred_bow_normal.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var charred_bow_volley = new Item("rd_armor", "charred_bow_volley_rd_armor", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            // charred_bow_volley loads charred_bow_volley_rd_armor, following the same _rd_armor
            // suffix pattern.
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(charred_bow_volley.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var Charred_Breastplate = new Item("rd_armor", "Charred_Breastplate_melee", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            // The variable Charred_Breastplate loads Charred_Breastplate_melee; the archer
            // breastplate above is a different prefab despite the shared stem.
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(Charred_Breastplate.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var Charred_Helmet = new Item("rd_armor", "Charred_Helmet_melee", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            // Charred_Helmet likewise loads Charred_Helmet_melee, not Charred_Helmet_archer.
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(Charred_Helmet.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var Charred_HipCloth_melee = new Item("rd_armor", "Charred_HipCloth_melee", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(Charred_HipCloth_melee.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var charred_greatsword_feint_melee = new Item("rd_armor", "charred_greatsword_feint_melee", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            // Four charred_greatsword_ prefabs ending in _melee start with feint; each is
            // registered on its own.
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(charred_greatsword_feint_melee.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var charred_greatsword_swing_melee = new Item("rd_armor", "charred_greatsword_swing_melee", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(charred_greatsword_swing_melee.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var charred_greatsword_thrust_melee = new Item("rd_armor", "charred_greatsword_thrust_melee", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(charred_greatsword_thrust_melee.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var charred_greatsword_thrustfeint_melee = new Item("rd_armor", "charred_greatsword_thrustfeint_melee", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            // thrustfeint is a separate prefab from both thrust and feint above.
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(charred_greatsword_thrustfeint_melee.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var Charred_HipCloth_mage = new Item("rd_armor", "Charred_HipCloth_mage", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            // Charred_HipCloth_mage is the third HipCloth prefab, after the archer and melee ones,
            // and each needs its own Item.
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(Charred_HipCloth_mage.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var Charred_MageCloths_mage = new Item("rd_armor", "Charred_MageCloths_mage", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(Charred_MageCloths_mage.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
//****************************************
            var charred_magestaff_ashlands = new Item("rd_armor", "charred_magestaff_ashlands", "assets")
            {
                Configurable = Configurability.Disabled,
            };
            // This is the last registration. Nothing loops over a list of names, so adding a
            // prefab means repeating both steps here.
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(charred_magestaff_ashlands.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);
        }
    }
}
