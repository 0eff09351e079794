// Stand-in for the AzuExtendedPlayerInventory plug-in: extra equipment slots that other mods add through its
// API (shown by the console's `status`), and utility exclusivity: equipping a utility item unequips the others.
using System;
using System.Collections.Generic;
using System.Linq;
using AzuEPI.Game.Slots;
using BepInEx;
using HarmonyLib;

namespace AzuEPI
{
    [BepInPlugin("Azumatt.AzuExtendedPlayerInventory", "AzuExtendedPlayerInventory", "1.4.0")]
    public class AzuExtendedPlayerInventoryPlugin : BaseUnityPlugin
    {
        private void Awake()
        {
            new Harmony(Info.Metadata.GUID).PatchAll(typeof(AzuExtendedPlayerInventoryPlugin).Assembly);
            GameConsole.StatusExtras += API.Describe;
        }
    }

    public static class API
    {
        private static readonly List<(string name, Func<Player, ItemDrop.ItemData> getItem, Func<ItemDrop.ItemData, bool> isValid)> Slots = new();

        public static bool AddSlot(string slotName, Func<Player, ItemDrop.ItemData> getItem, Func<ItemDrop.ItemData, bool> isValid, int index)
        {
            if (Slots.Any(s => s.name == slotName)) return false;
            Slots.Insert(index < 0 || index > Slots.Count ? Slots.Count : index, (slotName, getItem, isValid));
            return true;
        }

        public static bool RemoveSlot(string slotName) => Slots.RemoveAll(s => s.name == slotName) > 0;

        internal static void Describe(Player player, List<string> lines)
        {
            foreach ((string name, Func<Player, ItemDrop.ItemData> getItem, _) in Slots)
            {
                ItemDrop.ItemData item = getItem(player);
                lines.Add($"  AzuEPI slot {Localization.instance.Localize(name)}: {(item != null ? Localization.instance.Localize(item.m_shared.m_name) : "empty")}");
            }
        }
    }
}

namespace AzuEPI.Game.Slots
{
    public static class UtilityExclusivity
    {
        public static void Enforce(ItemDrop.ItemData keep)
        {
            Player player = Player.m_localPlayer;
            if (!player) return;
            foreach (ItemDrop.ItemData item in player.GetInventory().GetAllItems().ToList())
                if (item != keep && item.m_equipped && item.m_shared.m_itemType == ItemDrop.ItemData.ItemType.Utility)
                    player.UnequipItem(item, false);
        }
    }

    [HarmonyPatch(typeof(Humanoid), nameof(Humanoid.EquipItem))]
    internal static class Humanoid_EquipItem_UtilityExclusivity_Patch
    {
        private static void Postfix(Humanoid __instance, ItemDrop.ItemData item, bool __result)
        {
            if (__result && __instance == Player.m_localPlayer && item?.m_shared.m_itemType == ItemDrop.ItemData.ItemType.Utility)
                UtilityExclusivity.Enforce(item);
        }
    }
}
