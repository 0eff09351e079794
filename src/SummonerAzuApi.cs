/*
 * Forwards calls to AzuExtendedPlayerInventory's API unchanged, so the rest of the plugin reaches
 * that soft dependency only through here.
 */
using System;
using System.Runtime.CompilerServices;
using AzuExtendedPlayerInventory;

namespace Vikings_Summoner
{
    internal static class SummonerAzuApi
    {
        internal static bool IsLoaded() => API.IsLoaded();

        internal static bool AddSlot(string name, Func<Player, ItemDrop.ItemData> getItem, Func<ItemDrop.ItemData, bool> isValid, int index = -1) => API.AddSlot(name, getItem, isValid, index);

        internal static bool RemoveSlot(string name) => API.RemoveSlot(name);
    }
}
