/*
 * Loads a fixed set of prefabs from the "brisaria" asset bundle as ItemManager items and marks
 * each one for a shader swap through PieceManager's MaterialReplacer. Register is the only entry
 * point: it builds the items one after another and keeps no state of its own, so everything it
 * sets up is held by those two libraries. Each item goes through the same two steps: it is
 * constructed with configuration disabled, and then its Prefab is handed to the material replacer.
 * The replacer step needs the item to exist first, because the prefab comes from it. Unlike the
 * totems, none of these items gets a crafting station or material requirements.
 */
namespace Vikings_Summoner
{
    /// <summary>
    /// Holds no fields; whatever Register sets up is stored by ItemManager and PieceManager rather
    /// than by this class.
    /// </summary>
    internal static class SummonerSummonWeapons
    {
        /// <summary>
        /// No item here reads another, so the order of the entries inside does not matter between
        /// them. Within each entry, however, construction must come before the shader registration.
        /// </summary>
        public static void Register()
        {
            // The first argument names the asset bundle, the second names the prefab inside it,
            // and the third names the folder holding the bundle. The bundle and folder are the
            // same for every item in this method. Configurability.Disabled keeps ItemManager from
            // creating user config entries for the item.
            ItemManager.Item skeleton_bronze_mace = new("brisaria", "RD_skeleton_bronze_mace_inv", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            // Reads Prefab from the item built just above, so this call has to follow the
            // constructor. UseUnityShader selects the replacer mode for this prefab's materials,
            // and every prefab in this method uses that same mode.
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(skeleton_bronze_mace.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            ItemManager.Item skeleton_bronze_sword = new("brisaria", "RD_skeleton_bronze_sword_inv", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(skeleton_bronze_sword.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            // The shield prefab goes through exactly the same path as the weapons; nothing in this
            // method treats item kinds differently.
            ItemManager.Item skeleton_wood_shield = new("brisaria", "RD_skeleton_wood_shield_inv", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(skeleton_wood_shield.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            // The local is called skeleton_mace, but the prefab string names the iron mace. Only
            // the string decides what is loaded, so renaming the variable changes nothing at
            // runtime.
            ItemManager.Item skeleton_mace = new("brisaria", "RD_skeleton_iron_mace_inv", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(skeleton_mace.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            ItemManager.Item skeleton_sword = new("brisaria", "RD_skeleton_iron_sword_inv", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(skeleton_sword.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            // This prefab name follows a different pattern from most entries here. ItemManager
            // looks the prefab up by this string as written, so it has to match the name inside
            // the bundle.
            ItemManager.Item ghost = new("brisaria", "Ghost_attack_bforest", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(ghost.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            // The variable draugr loads the bow prefab. Keep the string in step with the bundle,
            // not with the variable name.
            ItemManager.Item draugr = new("brisaria", "RD_draugr_bow_inv", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(draugr.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            ItemManager.Item draugr_elite_sword = new("brisaria", "RD_draugrelite_sword_inv", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(draugr_elite_sword.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            ItemManager.Item draugr_elite_mace = new("brisaria", "RD_draugrelite_mace_inv", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(draugr_elite_mace.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            // The three valkyrie entries use bare prefab names without the prefix that most other
            // entries carry.
            ItemManager.Item valkyrie_claws = new("brisaria", "valkyrie_claws", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(valkyrie_claws.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);


            ItemManager.Item valkyrie_spin = new("brisaria", "valkyrie_spin", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(valkyrie_spin.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            ItemManager.Item valkyrie_spit = new("brisaria", "valkyrie_spit", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(valkyrie_spit.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            ItemManager.Item skeleton_hildir_firenova = new("brisaria", "RD_skeleton_hildir_firenova_brisaria", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(skeleton_hildir_firenova.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            ItemManager.Item skeleton_hildir_sword = new("brisaria", "RD_skeleton_hildir_sword_brisaria", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(skeleton_hildir_sword.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            // Each of the bjorn entries is a separate item with its own shader registration.
            // Removing one entry leaves the others unaffected.
            ItemManager.Item bjorn_bite = new("brisaria", "unbjorn_bite_plains", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(bjorn_bite.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            ItemManager.Item bjorn_claws = new("brisaria", "unbjorn_claws_plains", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(bjorn_claws.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            ItemManager.Item bjorn_slam = new("brisaria", "unbjorn_slam_plains", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(bjorn_slam.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            ItemManager.Item bjorn_swipe_combo = new("brisaria", "unbjorn_swipe_combo_plains", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(bjorn_swipe_combo.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            // The variable names say left and right, while the prefab strings use _l and _r; the
            // strings are what must exist in the bundle.
            ItemManager.Item bjorn_swipe_left = new("brisaria", "unbjorn_swipe_l_plains", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(bjorn_swipe_left.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            ItemManager.Item bjorn_swipe_right = new("brisaria", "unbjorn_swipe_r_plains", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(bjorn_swipe_right.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);




            /*archer*/
            ItemManager.Item Charred_Breastplate_archer = new("brisaria", "Charred_Breastplate_archer", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            // Shader registration for the first piece under the archer marker. The group that
            // starts here also contains melee and mage pieces further down, and each one is
            // handled by the same two steps.
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(Charred_Breastplate_archer.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            ItemManager.Item Charred_Helmet_archer = new("brisaria", "Charred_Helmet_archer", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(Charred_Helmet_archer.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            ItemManager.Item Charred_HipCloth_archer = new("brisaria", "Charred_HipCloth_archer", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(Charred_HipCloth_archer.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            ItemManager.Item charred_bow_brisaria = new("brisaria", "charred_bow_brisaria", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(charred_bow_brisaria.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            ItemManager.Item charred_bow_volley_brisaria = new("brisaria", "charred_bow_volley_brisaria", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(charred_bow_volley_brisaria.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            // The melee pieces start here. They load from the same bundle as the archer pieces and
            // differ from them only by prefab name.
            ItemManager.Item Charred_Breastplate_melee = new("brisaria", "Charred_Breastplate_melee", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(Charred_Breastplate_melee.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            ItemManager.Item Charred_Helmet_melee = new("brisaria", "Charred_Helmet_melee", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(Charred_Helmet_melee.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            ItemManager.Item Charred_HipCloth_melee = new("brisaria", "Charred_HipCloth_melee", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(Charred_HipCloth_melee.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            // Four greatsword prefabs follow, one per attack name. Each needs its own item,
            // because every constructor call loads exactly one prefab.
            ItemManager.Item charred_greatsword_feint_melee = new("brisaria", "charred_greatsword_feint_melee", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(charred_greatsword_feint_melee.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            ItemManager.Item charred_greatsword_swing_melee = new("brisaria", "charred_greatsword_swing_melee", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(charred_greatsword_swing_melee.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            ItemManager.Item charred_greatsword_thrust_melee = new("brisaria", "charred_greatsword_thrust_melee", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(charred_greatsword_thrust_melee.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            ItemManager.Item charred_greatsword_thrustfeint_melee = new("brisaria", "charred_greatsword_thrustfeint_melee", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(charred_greatsword_thrustfeint_melee.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            // The mage pieces are a hip cloth, a cloth set and a staff, again with configuration
            // disabled and the same shader mode.
            ItemManager.Item Charred_HipCloth_mage = new("brisaria", "Charred_HipCloth_mage", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(Charred_HipCloth_mage.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            ItemManager.Item Charred_MageCloths_mage = new("brisaria", "Charred_MageCloths_mage", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(Charred_MageCloths_mage.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);

            ItemManager.Item charred_magestaff_ashlands = new("brisaria", "charred_magestaff_ashlands", "assets")
            {
                Configurable = ItemManager.Configurability.Disabled
            };
            // Last registration in the method. A new summon item needs the same
            // construct-then-register pair, with the register call placed after the item exists so
            // that Prefab can be read.
            PieceManager.MaterialReplacer.RegisterGameObjectForShaderSwap(charred_magestaff_ashlands.Prefab, PieceManager.MaterialReplacer.ShaderType.UseUnityShader);



        }


    }
}
