/*
 * Adds a separate tome slot to players by patching Humanoid, with SummonerTomeSlot holding which
 * tome sits in the slot. Awake registers each player, Start resyncs the stored tome, and OnDestroy
 * unregisters it and drops its cached effect list. EquipItem and UnequipItem prefixes take over
 * tome items and skip the vanilla method. Postfixes on the equipment queries (equipped check,
 * weight, set count) add the slot tome to the vanilla answers. After each vanilla status-effect
 * refresh, the tome's equip and set effects are removed and re-added, with their hashes kept per
 * humanoid in LastAppliedTomeEffects.
 */
using HarmonyLib;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Vikings_Summoner;

[HarmonyPatch(typeof(Humanoid))]
internal static class Humanoid_Equipment_TomeSlot_Patch
{
    /// <summary>
    /// Returns true only when the humanoid is the local player and the Game, ZNet and ZDOMan
    /// instances all exist. If any of them is still null, or the humanoid is another Player, it
    /// returns false and no runtime effects are applied.
    /// </summary>
    private static bool CanApplyRuntimeEquipmentEffects(Humanoid humanoid)
    {
        if (humanoid == null)
            return false;

        if (Game.instance == null)
            return false;

        if (ZNet.instance == null)
            return false;

        if (ZDOMan.instance == null)
            return false;

        if (Player.m_localPlayer == null)
            return false;

        if (humanoid != Player.m_localPlayer)
            return false;

        return true;
    }

    /// <summary>
    /// Rebuilds equipment, plays the equip effect if asked, then enforces summon limits. The slot
    /// must be updated before this call so the limits are checked against the tome just added or
    /// removed.
    /// </summary>
    private static void RefreshRuntimeEquipment(Humanoid humanoid, ItemDrop.ItemData? item, bool triggerEquipEffects)
    {
        if (!CanApplyRuntimeEquipmentEffects(humanoid))
            return;

        humanoid.SetupEquipment();

        if (triggerEquipEffects && item != null)
            humanoid.TriggerEquipEffect(item);

        SummonerProgression.EnforceAllSummonLimits(humanoid);
    }

    [HarmonyPostfix]
    [HarmonyPatch(nameof(Humanoid.Awake))]
    private static void Awake_Postfix(Humanoid __instance)
    {
        if (__instance is not Player)
            return;

        SummonerTomeSlot.Register(__instance);
    }

    [HarmonyPostfix]
    [HarmonyPatch(nameof(Humanoid.Start))]
    private static void Start_Postfix(Humanoid __instance)
    {
        if (__instance is not Player)
            return;

        // Depends on Awake_Postfix having registered this player first, because ResyncEquippedTome
        // works on the registered slot.
        SummonerTomeSlot.ResyncEquippedTome(__instance);
    }

    [HarmonyPatch(nameof(Humanoid.OnDestroy))]
    [HarmonyPostfix]
    private static void OnDestroy_Postfix(Humanoid __instance)
    {
        if (__instance is not Player)
            return;

        SummonerTomeSlot.Unregister(__instance);
        // Removing the entry stops the dictionary from keeping destroyed humanoids as keys.
        LastAppliedTomeEffects.Remove(__instance);
    }

    /// <summary>
    /// Returning false skips vanilla EquipItem, and __result becomes the caller's return value.
    /// Non-players, null items and non-tome items return true and go through vanilla unchanged.
    /// </summary>
    [HarmonyPrefix]
    [HarmonyPatch(nameof(Humanoid.EquipItem))]
    private static bool EquipItem_Prefix(
        ref bool __result,
        Humanoid __instance,
        ItemDrop.ItemData? item,
        bool triggerEquipEffects)
    {
        if (__instance is not Player)
            return true;

        if (item == null)
            return true;

        if (!SummonerTomeSlot.IsTomeItem(item))
            return true;

        ItemDrop.ItemData? currentTome =
            SummonerTomeSlot.GetEquippedTome(__instance);

        // Equipping the tome that is already in the slot only sets the flag and reports success.
        if (currentTome == item)
        {
            item.m_equipped = true;
            __result = true;

            // Do not call SetupEquipment or TriggerEquipEffect here.
            // Tome already occupies the custom slot.
            return false;
        }

        // On a swap, the old tome is unmarked and the slot cleared before the new tome is stored.
        // This keeps just one tome flagged as equipped.
        if (currentTome != null && currentTome != item)
        {
            currentTome.m_equipped = false;
            SummonerTomeSlot.SetEquippedTome(__instance, null);
        }

        SummonerTomeSlot.SetEquippedTome(__instance, item);
        item.m_equipped = true;

        RefreshRuntimeEquipment(
            __instance,
            item,
            triggerEquipEffects);

        __result = true;
        return false;
    }

    /// <summary>
    /// Harmony sets __runOriginal to false when an earlier prefix already skipped the original.
    /// This prefix then keeps skipping it and does nothing itself.
    /// </summary>
    [HarmonyPrefix]
    [HarmonyPatch(nameof(Humanoid.UnequipItem))]
    private static bool UnequipItem_Prefix(
        Humanoid __instance,
        ItemDrop.ItemData item,
        bool triggerEquipEffects,
        bool __runOriginal)
    {
        if (!__runOriginal)
            return false;

        if (__instance is not Player)
            return true;

        if (item == null)
            return true;

        if (!SummonerTomeSlot.IsTomeItem(item))
            return true;

        ItemDrop.ItemData? currentTome =
            SummonerTomeSlot.GetEquippedTome(__instance);

        // Not the tome in the custom slot: let vanilla handle it.
        if (currentTome != item)
            return true;

        // Clears the slot before the refresh so SetupEquipment no longer sees the tome. Returning
        // false skips vanilla UnequipItem.
        SummonerTomeSlot.SetEquippedTome(__instance, null);
        item.m_equipped = false;

        RefreshRuntimeEquipment(
            __instance,
            item,
            triggerEquipEffects);

        return false;
    }

    /// <summary>
    /// Forces true only for the tome held in the custom slot; every other item keeps the vanilla
    /// answer.
    /// </summary>
    [HarmonyPostfix]
    [HarmonyPatch(nameof(Humanoid.IsItemEquiped))]
    private static void IsItemEquipped_Postfix(
        ref bool __result,
        Humanoid __instance,
        ItemDrop.ItemData item)
    {
        if (__instance is not Player)
            return;

        if (!SummonerTomeSlot.IsTomeItem(item))
            return;

        ItemDrop.ItemData? currentTome =
            SummonerTomeSlot.GetEquippedTome(__instance);

        if (currentTome == item)
            __result = true;
    }

    /// <summary>
    /// Adds the slot tome's weight on top of the vanilla total. For example, 30 plus a tome
    /// weighing 2 gives 32.
    /// </summary>
    [HarmonyPostfix]
    [HarmonyPatch(nameof(Humanoid.GetEquipmentWeight))]
    private static void GetEquipmentWeight_Postfix(
        ref float __result,
        Humanoid __instance)
    {
        if (__instance is not Player)
            return;

        ItemDrop.ItemData? item =
            SummonerTomeSlot.GetEquippedTome(__instance);

        if (item != null)
            __result += item.m_shared.m_weight;
    }

    /// <summary>
    /// Counts the slot tome toward its set. With two armor pieces of set "X" and a tome also in set
    /// "X", the result goes from 2 to 3; the set-effect check below relies on this count.
    /// </summary>
    [HarmonyPostfix]
    [HarmonyPatch(nameof(Humanoid.GetSetCount))]
    private static void GetSetCount_Postfix(
        ref int __result,
        Humanoid __instance,
        string setName)
    {
        if (__instance is not Player)
            return;

        ItemDrop.ItemData? item =
            SummonerTomeSlot.GetEquippedTome(__instance);

        if (item == null)
            return;

        if (item.m_shared.m_setName == setName)
            __result++;
    }

    /// <summary>
    /// The call goes through UnequipItem_Prefix, which clears the slot, and passes false so no
    /// equip effects are played.
    /// </summary>
    [HarmonyPatch(nameof(Humanoid.UnequipAllItems))]
    [HarmonyPrefix]
    private static void UnequipAllItems_Prefix(Humanoid __instance)
    {
        if (__instance is not Player)
            return;

        ItemDrop.ItemData? item =
            SummonerTomeSlot.GetEquippedTome(__instance);

        if (item != null)
            __instance.UnequipItem(item, false);
    }

    /// <summary>
    /// Runs before the vanilla drop. The slot is cleared only if it holds this exact item, but the
    /// flag is reset for any dropped tome.
    /// </summary>
    [HarmonyPatch(nameof(Humanoid.DropItem))]
    [HarmonyPrefix]
    private static void DropItem_Prefix(
        Humanoid __instance,
        Inventory inventory,
        ItemDrop.ItemData item,
        int amount)
    {
        if (__instance is not Player)
            return;

        if (item == null)
            return;

        if (!SummonerTomeSlot.IsTomeItem(item))
            return;

        SummonerTomeSlot.ClearIfMatches(__instance, item);
        item.m_equipped = false;
    }

    /// <summary>
    /// Runs after the vanilla refresh. The tome's effects are removed and re-applied each time so
    /// they follow the current tome.
    /// </summary>
    [HarmonyPatch(nameof(Humanoid.UpdateEquipmentStatusEffects))]
    [HarmonyPostfix]
    private static void UpdateEquipmentStatusEffects_Postfix(
        Humanoid __instance)
    {
        if (!CanApplyRuntimeEquipmentEffects(__instance))
            return;

        SEMan? seman = __instance.m_seman;

        if (seman == null)
            return;

        // Removes every hash this postfix added last time, then reuses the same list for the new
        // set of hashes.
        if (LastAppliedTomeEffects.TryGetValue(
            __instance,
            out List<int>? previousEffects) &&
            previousEffects != null)
        {
            for (int i = 0; i < previousEffects.Count; i++)
                seman.RemoveStatusEffect(previousEffects[i], false);

            previousEffects.Clear();
        }
        else
        {
            previousEffects = new List<int>();
        }

        ItemDrop.ItemData? tome =
            SummonerTomeSlot.GetEquippedTome(__instance);

        if (tome != null)
        {
            ItemDrop.ItemData.SharedData shared = tome.m_shared;

            if (shared != null)
            {
                StatusEffect equipEffect = shared.m_equipStatusEffect;

                if (equipEffect != null)
                {
                    // The same name hash is stored so the next run can remove exactly this effect.
                    int hash = equipEffect.name.GetStableHashCode();

                    seman.AddStatusEffect(
                        hash,
                        false,
                        tome.m_quality,
                        0f,
                        -1);

                    previousEffects.Add(hash);
                }

                StatusEffect setEffect = shared.m_setStatusEffect;

                // The set effect applies only once GetSetCount (tome included) reaches m_setSize.
                // For example, a set size of 3 with two matching armor pieces plus the tome gives
                // 3, so it applies.
                if (setEffect != null &&
                    !string.IsNullOrEmpty(shared.m_setName) &&
                    __instance.GetSetCount(shared.m_setName)
                        >= shared.m_setSize)
                {
                    int hash = setEffect.name.GetStableHashCode();

                    seman.AddStatusEffect(
                        hash,
                        false,
                        tome.m_quality,
                        0f,
                        -1);

                    previousEffects.Add(hash);
                }
            }
        }

        // An empty result removes the entry, so humanoids without a tome leave nothing in the
        // dictionary.
        if (previousEffects.Count > 0)
            LastAppliedTomeEffects[__instance] = previousEffects;
        else
            LastAppliedTomeEffects.Remove(__instance);
    }

    /// <summary>
    /// Keyed by humanoid; holds the status-effect name hashes the postfix above last added for that
    /// humanoid.
    /// </summary>
    private static readonly Dictionary<Humanoid, List<int>>
        LastAppliedTomeEffects = new();
}
