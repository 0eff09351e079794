/*
 * Replaces the health and eitr costs of attacks made with summon totems by values from each
 * summon's config. It also stops the attack before it starts when the summon gate rejects it or
 * the owner cannot pay. A totem is recognised by the weapon's drop prefab name through
 * SummonerRegistry.TryGetByTotemPrefab; other weapons keep their original costs. The health cost
 * is a percentage of the owner's maximum health passed through SummonerSummonExtra's multiplier.
 * The item tooltip temporarily rewrites the attack fields so it shows these costs, then restores
 * them.
 */
using HarmonyLib;
using UnityEngine;

namespace Vikings_Summoner;

internal static class SummonerSpawnCost
{
    private static Character GetAttackOwner(Attack attack) => attack?.m_character;
    private static ItemDrop.ItemData GetAttackWeapon(Attack attack) => attack?.m_weapon;

    private static bool TryGetSummonDef(Attack attack, out SummonerRegistry.SummonDef def)
        => TryGetSummonDef(GetAttackWeapon(attack), out def);

    /// <summary>
    /// A null weapon or drop prefab gives false; the name is normalised with Utils.GetPrefabName
    /// before the lookup.
    /// </summary>
    private static bool TryGetSummonDef(ItemDrop.ItemData weapon, out SummonerRegistry.SummonDef def)
    {
        def = null;
        if (weapon?.m_dropPrefab == null) return false;

        var prefabName = Utils.GetPrefabName(weapon.m_dropPrefab.name);
        if (string.IsNullOrWhiteSpace(prefabName)) return false;

        return SummonerRegistry.TryGetByTotemPrefab(prefabName, out def) && def != null;
    }

    private static float BuildHealthCost(Attack attack, Character owner, float originalCost)
        => BuildHealthCost(GetAttackWeapon(attack), owner, originalCost);

    /// <summary>
    /// Non-totem weapons return originalCost unchanged; owner must not be null because its max
    /// health is read. Example: max health 200 and a config value of 5 give a raw cost of 10 before
    /// the multiplier; a negative config value counts as 0.
    /// </summary>
    private static float BuildHealthCost(ItemDrop.ItemData weapon, Character owner, float originalCost)
    {
        if (!TryGetSummonDef(weapon, out var def) || def == null) return originalCost;

        var ownerMax = owner.GetMaxHealth();
        var percent = Mathf.Max(0f, def.SpawnHealthPercentCE.Value);
        var rawCost = ownerMax * (percent / 100f);

        return SummonerSummonExtra.ApplySummonHealthCostMultiplier(owner, rawCost);
    }

    /// <summary>
    /// Turns the final cost back into a percent for the tooltip. With max 200 and base 5 the raw
    /// cost is 10; if the multiplier returned 8, the result is 8 / 200 * 100 = 4. Without an owner,
    /// or with zero max health, the base percent is returned without the multiplier.
    /// </summary>
    private static float BuildHealthPercent(ItemDrop.ItemData weapon, Character owner, float originalPercent)
    {
        if (!TryGetSummonDef(weapon, out var def) || def == null) return originalPercent;

        var basePercent = Mathf.Max(0f, def.SpawnHealthPercentCE.Value);
        if (owner == null) return basePercent;

        var ownerMax = owner.GetMaxHealth();
        if (ownerMax <= 0f) return basePercent;

        var raw = ownerMax * (basePercent / 100f);
        var finalCost = SummonerSummonExtra.ApplySummonHealthCostMultiplier(owner, raw);

        return Mathf.Max(0f, finalCost / ownerMax * 100f);
    }

    /// <summary>
    /// For totems, originalCost is ignored and the configured eitr is used, floored at 0.
    /// </summary>
    private static float BuildEitrCost(Attack attack, float originalCost)
    {
        if (!TryGetSummonDef(attack, out var def) || def == null) return originalCost;
        return Mathf.Max(0f, def.SpawnEitrCE.Value);
    }

    private static float BuildEitrCost(ItemDrop.ItemData weapon, float originalCost)
    {
        if (!TryGetSummonDef(weapon, out var def) || def == null) return originalCost;
        return Mathf.Max(0f, def.SpawnEitrCE.Value);
    }

    /// <summary>
    /// Non-totem weapons and zero costs always pass; otherwise 0.1 is added to the cost before
    /// asking HaveHealth.
    /// </summary>
    private static bool CanPaySummonHealthCost(ItemDrop.ItemData weapon, Character owner)
    {
        if (!TryGetSummonDef(weapon, out _)) return true;

        var cost = BuildHealthCost(weapon, owner, 0f);
        if (cost <= 0f) return true;

        return owner.HaveHealth(cost + 0.1f);
    }

    /// <summary>
    /// Only attacks whose projectile carries a SpawnAbility reach the gate.
    /// </summary>
    private static bool IsBlockedBySummonGate(Attack attack, Humanoid character)
    {
        if (attack == null) return false;

        var proj = attack.m_attackProjectile;
        if (!proj) return false;

        var spawnAbility = proj.GetComponent<SpawnAbility>();
        if (!spawnAbility) return false;

        return SummonerSpawnAbility.ShouldBlockSetup(spawnAbility, character);
    }

    [HarmonyPatch(typeof(Attack), "Start", new[]
    {
        typeof(Humanoid), typeof(Rigidbody), typeof(ZSyncAnimation),
        typeof(CharacterAnimEvent), typeof(VisEquipment), typeof(ItemDrop.ItemData),
        typeof(Attack), typeof(float), typeof(float),
    })]
    private static class Attack_Start_BlockSummonIfMissingHealth_Patch
    {
        // Returning false skips vanilla Start, and __result false reports that the attack did not
        // start. The gate is checked before the health cost; only a failed cost check flashes the
        // health bar and shows the message, and only to players.
        private static bool Prefix(Attack __instance, Humanoid character,
                                   ItemDrop.ItemData weapon, ref bool __result)
        {
            if (character == null) return true;

            if (IsBlockedBySummonGate(__instance, character))
            {
                __result = false;
                return false;
            }

            if (CanPaySummonHealthCost(weapon, character))
                return true;

            __result = false;

            if (character.IsPlayer())
            {
                if (Hud.instance != null) Hud.instance.FlashHealthBar();
                if (character is Player p)
                    p.Message(MessageHud.MessageType.Center, "<color=red>$vs_summon_not_enough_health</color>", 0, null);
            }

            return false;
        }
    }

    [HarmonyPatch(typeof(Attack), "GetAttackHealth")]
    private static class Attack_GetAttackHealth_SpawnCost_Patch
    {
        /// <summary>
        /// Runs only when the attack's character is known; for totems the vanilla health cost is
        /// replaced.
        /// </summary>
        private static void Postfix(Attack __instance, ref float __result)
        {
            var owner = GetAttackOwner(__instance);
            if (owner == null) return;
            __result = BuildHealthCost(__instance, owner, __result);
        }
    }

    [HarmonyPatch(typeof(Attack), "GetAttackEitr", new System.Type[0])]
    private static class Attack_GetAttackEitr_SpawnCost_Patch
    {
        private static void Postfix(Attack __instance, ref float __result)
        {
            __result = BuildEitrCost(__instance, __result);
        }
    }

    [HarmonyPatch(typeof(ItemDrop.ItemData), "GetTooltip", new[]
    {
        typeof(ItemDrop.ItemData), typeof(int), typeof(bool), typeof(float), typeof(int), typeof(bool),
    })]
    private static class ItemData_GetTooltip_SpawnCost_Patch
    {
        // Non-totem items leave __state at its default, whose Active is false, so the finalizer
        // restores nothing. For totems the flat health cost is zeroed and the percentage uses the
        // local player, falling back to the base percent when there is none.
        private static void Prefix(ItemDrop.ItemData item, out TooltipAttackState __state)
        {
            __state = default;

            if (item?.m_shared == null) return;
            if (!TryGetSummonDef(item, out var def) || def == null) return;

            var attack = item.m_shared.m_attack;
            __state = new TooltipAttackState(attack);

            var owner = Player.m_localPlayer;

            attack.m_attackEitr = BuildEitrCost(item, attack.m_attackEitr);
            attack.m_attackHealth = 0f;
            attack.m_attackHealthPercentage = BuildHealthPercent(item, owner, attack.m_attackHealthPercentage);
        }

        // A Harmony finalizer runs even if GetTooltip throws, so the fields of the attack in
        // m_shared are put back after every totem tooltip.
        private static void Finalizer(TooltipAttackState __state)
        {
            if (!__state.Active) return;

            __state.Attack.m_attackEitr = __state.Eitr;
            __state.Attack.m_attackHealth = __state.Health;
            __state.Attack.m_attackHealthPercentage = __state.HealthPercentage;
        }
    }

    /// <summary>
    /// Snapshot of the three fields the tooltip prefix overwrites.
    /// </summary>
    private readonly struct TooltipAttackState
    {
        internal readonly bool Active;
        internal readonly Attack Attack;
        internal readonly float Eitr;
        internal readonly float Health;
        internal readonly float HealthPercentage;

        internal TooltipAttackState(Attack attack)
        {
            Active = true;
            Attack = attack;
            Eitr = attack.m_attackEitr;
            Health = attack.m_attackHealth;
            HealthPercentage = attack.m_attackHealthPercentage;
        }
    }
}
