/*
 * Registers a fixed list of prefabs from the rd_armor asset bundle through ItemManager's
 * PrefabManager. Register walks the static Prefabs array and passes each name, along with the
 * shared BundleName and the "assets" folder, to PrefabManager.RegisterPrefab. The array is the
 * only state the class holds. It is read-only and filled during static initialization, before
 * Register's loop can read it. None of the staff or grimoire prefabs are in this list; those are
 * loaded through the Item class in the other registration classes, so each prefab is registered by
 * exactly one of the two routes.
 */
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using ItemManager;


namespace Vikings_Summoner;

[SuppressMessage("ReSharper", "ClassNeverInstantiated.Local")]
[SuppressMessage("ReSharper", "UnusedType.Local")]
[SuppressMessage("ReSharper", "ArrangeObjectCreationWhenTypeNotEvident")]
[PublicAPI]
internal static class SummonerGameObjects
{
    /// <summary>
    /// This is the asset bundle file name passed to every RegisterPrefab call. The grimoire and
    /// staff classes pass the same text to new Item as a literal instead of using this constant, so
    /// renaming the bundle means changing it here and in all of those literals.
    /// </summary>
    private const string BundleName = "rd_armor";

    /// <summary>
    /// Names are registered in array order, and nothing is returned. The method keeps no record of
    /// having run, so calling it a second time would pass every name to RegisterPrefab again, with
    /// whatever result the library gives for repeats.
    /// </summary>
    public static void Register()
    {
        // Each entry is looked up inside the BundleName bundle in the "assets" folder, exactly as
        // written. The code does not correct a misspelled entry and does not check whether it was
        // found, so a wrong name fails only inside PrefabManager.
        foreach (string prefab in Prefabs) 
            PrefabManager.RegisterPrefab(BundleName, prefab, "assets");
    }

    #region GameObject Lists

    /// <summary>
    /// The entries are plain prefab names, not paths. Prefixes such as fx_, sfx_ and vfx_ and the
    /// _rd_armor suffix are part of each name and are not added by the code. Nine idle sounds each
    /// appear as a base name plus two suffixed variants (_en and _ptbr, some with male or female
    /// before them). Every variant is a separate prefab and needs its own entry. Putting a new
    /// prefab into the bundle is not enough: its name must also be added here, or Register never
    /// passes it on. Order among entries has no effect beyond registration order.
    /// </summary>
    private static readonly string[] Prefabs =
    [
        "fx_backstab_rd_armor",
        "fx_crit_rd_armor",        
        "fx_footstep_climb_rd_armor",
        "fx_footstep_jog_rd_armor",
        "fx_footstep_mud_jog_rd_armor",
        "fx_footstep_mud_run_rd_armor",
        "fx_footstep_run_rd_armor",
        "fx_footstep_snow_jog_rd_armor",
        "fx_footstep_snow_run_rd_armor",
        "fx_footstep_water_rd_armor",
        "fx_skeleton_pet_rd_armor",
        "fx_block_camshake_rd_armor",
        "fx_hit_camshake_rd_armor",
        "fx_swing_camshake_rd_armor",

        "fx_charred_death_rd_armor",
        "fx_charred_hit_rd_armor",
        "fx_fireskeleton_nova_rd_armor",
        "fx_summon_spawn_efeito_mao",
        "fx_summon_spawn_solo_ashlands",
        "fx_summon_spawn_solo_bforest",
        "fx_summon_spawn_solo_meadows",
        "fx_summon_spawn_solo_mistlands",
        "fx_summon_spawn_solo_mountain",
        "fx_summon_spawn_solo_plains",
        "fx_summon_spawn_solo_swamp",

        "fx_inv_projectile_explosion_bflorest",
        "fx_inv_projectile_explosion_pantano",
        "fx_inv_projectile_explosion_meadows",
        "fx_inv_projectile_hit_mountain",
        "fx_inv_projectile_explosion_mistlands",

        "fx_inv_launch_mountain_launch",

        "fx_inv_launch_plains_launch",
        "fx_inv_projectile_explosion_ashlands",

        "fx_FeastSmall_rd_armor",
        "fx_Eat_rd_armor",
        "fx_bjorn_hit_rd_armor",
        "fx_bjorn_death_rd_armor",
        "sfx_unbjorn_death_rd_armor",
        "fx_summon_spawn_solo_plains_unbjorn",
        "fx_summon_spawn_solo_bforest_ghost",

        "fx_bat_hit_rd_armor",

        "fx_fallenvalkyrie_death_rd_armor",
        "fx_FallenValkyrie_projectile_explosion_rd_armor",

        "fx_fallenfalkyrie_spin_rd_armor",
        "fx_charred_firestaff_chargeup_rd_armor",
        "fx_fireball_staff_explosion_rd_armor",
        "sfx_footstep_sneak_rd_armor",
        "sfx_footstep_swim_rd_armor",
        "sfx_skeleton_hit_rd_armor",
        "sfx_metal_blocked_rd_armor",
        "sfx_sword_hit_rd_armor",
        "sfx_sword_swing_rd_armor",
        "sfx_wood_blocked_rd_armor",
        "sfx_skeleton_big_death_rd_armor",
        "sfx_club_swing_rd_armor",
        "sfx_axe_swing_rd_armor",
        "sfx_skeleton_attack_rd_armor",
        "sfx_skeleton_mace_hit_rd_armor",
        "sfx_skeleton_alerted_rd_armor",
        "sfx_skeleton_idle_rd_armor",
        "sfx_draugr_death_rd_armor",
        "sfx_arrow_hit_rd_armor",
        "sfx_draugr_hit_rd_armor",
        "sfx_bow_draw_rd_armor",
        "sfx_bow_fire_rd_armor",
        "sfx_draugr_alerted_rd_armor",
        "sfx_firestaff_launch_rd_armor",
        "sfx_bomb_throw_rd_armor",

        "sfx_charred_death_rd_armor",
        "sfx_charred_alert_rd_armor",
        "sfx_charred_archer_bow_draw_rd_armor",
        "sfx_charred_archer_bow_release_rd_armor",
        "sfx_charred_archer_volley_draw_rd_armor",
        "sfx_charred_archer_volley_release_rd_armor",
        "sfx_charred_hurt_rd_armor",
        "sfx_charred_melee_attack_lift_rd_armor",
        "sfx_charred_melee_attack_swing_rd_armor",
        "sfx_charred_melee_attack_stab_rd_armor",
        "sfx_charred_footstep_rd_armor",
        "sfx_wood_destroyed_rd_armor",
        "sfx_build_hammer_wood_rd_armor",
        "sfx_gui_craftitem_workbench_rd_armor",
        "sfx_gui_craftitem_workbench_end_rd_armor",
        "sfx_gui_repairitem_workbench_rd_armor",
        "sfx_club_hit_rd_armor",

        "sfx_inv_launch_meadows",
        "sfx_inv_launch_bflorest",
        "sfx_inv_launch_swamp",

        "sfx_inv_launch_mountain_start",
        "sfx_inv_launch_plains",
        "sfx_inv_launch_mistlands",
        "sfx_inv_launch_ashlands",

        "sfx_unarmed_hit_rd_armor",
        "sfx_eat_rd_armor",
        "sfx_unbjorn_hurt_rd_armor",
        "sfx_unbjorn_idle_rd_armor",
        "sfx_troll_rock_destroyed_rd_armor",
        "sfx_unbjorn_claw_attack_rd_armor",
        "sfx_unbjorn_claw_attack_slash_rd_armor",
        "sfx_unbjorn_bite_attack_impact_rd_armor",
        "sfx_unbjorn_bite_attack_rd_armor",

        "sfx_unspawn_rd_armor",
        "sfx_ghost_death_rd_armor",
        "sfx_ghost_hurt_rd_armor",
        "sfx_ghosts_melee_attack_impact_rd_armor",
        "sfx_ghosts_melee_attack_rd_armor",

        "sfx_fallenvalkyrie_death_rd_armor",
        "sfx_fallenvalkyrie_alert_rd_armor",
        "sfx_wraith_attack_hit_rd_armor",
        "sfx_fallenvalkyrie_attack_spit_projectile_impact_rd_armor",
        "sfx_greydwarf_attack_hit_rd_armor",

        "sfx_fallenvalkyrie_attack_spit_charge_rd_armor",
        "sfx_charred_mage_attack_shoot_rd_armor",
        "sfx_charred_mage_attack_charge_rd_armor",
        "vfx_creature_soothed_rd_armor",
        "vfx_skeleton_death_rd_armor",
        "vfx_skeleton_hit_rd_armor",
        "vfx_water_surface_rd_armor",
        "vfx_blocked_rd_armor",
        "vfx_HitSparks_rd_armor",
        "vfx_skeleton_big_death_rd_armor",
        "vfx_clubhit_rd_armor",
        "vfx_skeleton_mace_hit_rd_armor",
        "vfx_arrowhit_rd_armor",
        "vfx_corpse_destruction_small_rd_armor",
        "vfx_skeleton_fire_death_rd_armor",
        "vfx_draugr_hit_rd_armor",
        "vfx_draugr_death_rd_armor",
        "vfx_SawDust_rd_armor",
        "vfx_Place_workbench_rd_armor",
        "vfx_ExtensionConnection_rd_armor",
        "vfx_Place_wood_pole_rd_armor",
        "vfx_corpse_destruction_medium_rd_armor",
        "vfx_bjorn_groundslam_rd_armor",
        "vfx_unspawn_rd_armor",
        "vfx_unspawn_big_rd_armor",
        "vfx_ghost_death_rd_armor",
        "vfx_ghost_hit_rd_armor",

        "vfx_FlameBall_launch_valkyrie",
        "valkyrie_spit_projectile",

        "charred_mage_fireball_projectile",

        "RD_inv_draugr_mountain_menu",
        "RD_inv_draugr_swamp_menu",
        "RD_inv_ghost_bforest_menu",
        "RD_inv_skeleton_ashlands_menu",
        "RD_inv_skeleton_bforest_menu",
        "RD_inv_skeleton_mage_ashlands_menu",
        "RD_inv_skeleton_meadows_menu",
        "RD_inv_skeleton_mistlands_menu",
        "RD_inv_skeleton_plains_menu",
        "RD_inv_unbjorn_plains_menu",
        "RD_inv_valkyrie_mountain_menu",

        "sfx_skeleton_bforest_idle_rd_armor",
        "sfx_skeleton_bforest_idle_rd_armor_en",
        "sfx_skeleton_bforest_idle_rd_armor_ptbr",
        "sfx_draugr_archer_idle_rd_armor",
        "sfx_draugr_archer_idle_rd_armor_en",
        "sfx_draugr_archer_idle_rd_armor_ptbr",
        "sfx_draugr_idle_rd_armor",
        "sfx_draugr_idle_rd_armor_en",
        "sfx_draugr_idle_rd_armor_ptbr",
        "sfx_skeleton_ildir_idle_rd_armor",
        "sfx_skeleton_ildir_idle_rd_armor_en",
        "sfx_skeleton_ildir_idle_rd_armor_ptbr",
        "sfx_charred_archer_idle_rd_armor",
        "sfx_charred_archer_idle_rd_armor_female_en",
        "sfx_charred_archer_idle_rd_armor_female_ptbr",
        "sfx_charred_idle_rd_armor",
        "sfx_charred_idle_rd_armor_male_en",
        "sfx_charred_idle_rd_armor_male_ptbr",
        "sfx_ghosts_idle_rd_armor",
        "sfx_ghosts_idle_rd_armor_male_en",
        "sfx_ghosts_idle_rd_armor_male_ptbr",
        "sfx_fallenvalkyrie_idle_rd_armor",
        "sfx_fallenvalkyrie_idle_rd_armor_en",
        "sfx_fallenvalkyrie_idle_rd_armor_ptbr",
        "sfx_charred_mage_idle_rd_armor",
        "sfx_charred_mage_idle_rd_armor_en",
        "sfx_charred_mage_idle_rd_armor_ptbr",

        "RD_inv_projectile_meadows",
        "RD_inv_projectile_bflorest",
        "RD_inv_projectile_swamp",
        "RD_inv_projectile_mountain",
        "RD_inv_projectile_plains",
        "RD_inv_projectile_mistlands",
        "RD_inv_projectile_ashlands",

        "ataque_totem_inv_meadows",
        "ataque_totem_inv_bforest",
        "ataque_totem_inv_bforest_ghost",
        "ataque_totem_inv_swamp",
        "ataque_totem_inv_mountain",
        "ataque_totem_inv_mountain_valkyrie",
        "ataque_totem_inv_plains",
        "ataque_totem_inv_plains_unbjorn",
        "ataque_totem_inv_mistlands",
        "ataque_totem_inv_ashlands",
        "ataque_totem_inv_ashlands_mage",

    ];

    #endregion
}
