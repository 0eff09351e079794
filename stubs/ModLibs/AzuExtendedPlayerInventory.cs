// Stand-in for AzuExtendedPlayerInventory's API as a mod ships it: reaches the AzuEPI plug-in, when the
// host has loaded it, by reflection.
using System;
using System.Reflection;
using BepInEx.Bootstrap;

namespace AzuExtendedPlayerInventory
{
    public static class API
    {
        private const string Guid = "Azumatt.AzuExtendedPlayerInventory";

        public static bool IsLoaded() => Chainloader.PluginInfos.ContainsKey(Guid);

        public static bool AddSlot(string slotName, Func<Player, ItemDrop.ItemData> getItem, Func<ItemDrop.ItemData, bool> isValid, int index = -1) =>
            Call(nameof(AddSlot), slotName, getItem, isValid, index);

        public static bool RemoveSlot(string slotName) => Call(nameof(RemoveSlot), slotName);

        private static bool Call(string method, params object[] args)
        {
            if (!IsLoaded()) return false;
            Type api = Chainloader.PluginInfos[Guid].Instance.GetType().Assembly.GetType("AzuEPI.API");
            MethodInfo target = api?.GetMethod(method, BindingFlags.Public | BindingFlags.Static);
            return target != null && (bool)target.Invoke(null, args)!;
        }
    }
}
