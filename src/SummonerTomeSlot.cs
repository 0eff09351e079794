/*
 * Tracks which grimoire item each player has equipped, so the inventory slot and other code can
 * ask for the tome cheaply. A cached item is checked at most once per frame and kept if it is
 * still equipped and still in that player's inventory. Otherwise the inventory is scanned for the
 * first equipped item whose prefab name starts with "RD_grimoire_". Prefab checks are cached by
 * instance ID. Only Player humanoids get entries, and each entry stays until Unregister removes
 * it.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Vikings_Summoner
{
    internal static class SummonerTomeSlot
    {
        /// <summary>
        /// Keyed by humanoid reference; GetOrCreateState only runs after a Player check, so
        /// non-player humanoids never get an entry.
        /// </summary>
        private static readonly Dictionary<Humanoid, TomeState> EquippedTomeByHumanoid = new();
        /// <summary>
        /// Caches both true and false results, so each prefab's name is parsed only once.
        /// </summary>
        private static readonly Dictionary<int, bool> TomeByPrefabId = new();

        private sealed class TomeState
        {
            internal ItemDrop.ItemData? Item;
            /// <summary>
            /// -1 never equals Time.frameCount, so a new state is always validated on its first
            /// lookup.
            /// </summary>
            internal int ValidatedFrame = -1;
        }

        internal static void Register(Humanoid humanoid)
        {
            if (humanoid is not Player)
                return;

            // Calling Register on an existing entry keeps its state object and only rescans the
            // inventory.
            if (!EquippedTomeByHumanoid.ContainsKey(humanoid))
                EquippedTomeByHumanoid[humanoid] = new TomeState();

            ResyncEquippedTome(humanoid);
        }

        internal static void Unregister(Humanoid humanoid)
        {
            if (humanoid is null)
                return;

            EquippedTomeByHumanoid.Remove(humanoid);
        }
        internal static ItemDrop.ItemData? GetEquippedTome(Humanoid humanoid)
        {
            if (humanoid is not Player)
                return null;

            // Lazy registration: a player queried before Register is set up on the spot.
            if (!EquippedTomeByHumanoid.TryGetValue(humanoid, out TomeState? state))
            {
                Register(humanoid);
                if (!EquippedTomeByHumanoid.TryGetValue(humanoid, out state))
                    return null;
            }

            int frame = Time.frameCount;
            // Later calls in the same frame return the cached item without checks, so an unequip
            // done in that frame is seen on the next frame unless SetEquippedTome or
            // ClearIfMatches also updates the state.
            if (state.ValidatedFrame == frame)
                return state.Item;

            if (IsValidEquippedTome(humanoid, state.Item))
            {
                state.ValidatedFrame = frame;
                return state.Item;
            }

            // The cached item is stale, so the inventory is rescanned; the result is null when no
            // equipped tome is found.
            ResyncEquippedTome(humanoid);
            return IsValidEquippedTome(humanoid, state.Item) ? state.Item : null;
        }
        internal static ItemDrop.ItemData? GetEquippedTome(Player? player)
        {
            if (player == null)
                return null;

            return GetEquippedTome((Humanoid)player);
        }

        internal static void SetEquippedTome(Humanoid humanoid, ItemDrop.ItemData? item)
        {
            if (humanoid is not Player)
                return;

            TomeState state = GetOrCreateState(humanoid);
            // A non-tome item is stored as null, so passing a sword clears the tome.
            state.Item = item is not null && IsTomeItem(item) ? item : null;
            // Stamping the frame makes GetEquippedTome return this item for the rest of the frame
            // without rechecking m_equipped.
            state.ValidatedFrame = Time.frameCount;
        }
        internal static bool IsTomeItem(ItemDrop.ItemData? item)
        {
            if (item is null)
                return false;

            GameObject? prefab = item.m_dropPrefab;
            if (prefab == null)
                return false;

            int instanceId = prefab.GetInstanceID();
            if (TomeByPrefabId.TryGetValue(instanceId, out bool cached))
                return cached;

            string prefabName = Utils.GetPrefabName(prefab.name);
            // The prefix check is ordinal and case-sensitive: "RD_grimoire_x" matches, but
            // "rd_grimoire_x" does not.
            bool isTome = !string.IsNullOrWhiteSpace(prefabName)
                && prefabName.StartsWith("RD_grimoire_", System.StringComparison.Ordinal);

            TomeByPrefabId[instanceId] = isTome;
            return isTome;
        }

        internal static void ClearIfMatches(Humanoid humanoid, ItemDrop.ItemData? item)
        {
            if (humanoid == null || item is null)
                return;

            if (!EquippedTomeByHumanoid.TryGetValue(humanoid, out TomeState? state))
                return;

            // Clears only for the same item instance; a different item of the same tome type
            // leaves the state untouched.
            if (!ReferenceEquals(state.Item, item))
                return;

            state.Item = null;
            state.ValidatedFrame = Time.frameCount;
        }

        internal static bool ResyncEquippedTome(Humanoid humanoid)
        {
            if (humanoid is not Player)
                return false;

            TomeState state = GetOrCreateState(humanoid);
            // Stamped first, so even a failed scan counts as this frame's validation.
            state.ValidatedFrame = Time.frameCount;

            Inventory? inventory = humanoid.GetInventory();
            if (inventory is null)
            {
                state.Item = null;
                return false;
            }

            // When several tomes are equipped, the first one in inventory order wins.
            var items = inventory.GetAllItems();
            for (int i = 0; i < items.Count; i++)
            {
                ItemDrop.ItemData? candidate = items[i];
                if (candidate is null || !candidate.m_equipped)
                    continue;

                if (!IsTomeItem(candidate))
                    continue;

                state.Item = candidate;
                return true;
            }

            state.Item = null;
            return false;
        }

        private static TomeState GetOrCreateState(Humanoid humanoid)
        {
            if (!EquippedTomeByHumanoid.TryGetValue(humanoid, out TomeState? state))
            {
                state = new TomeState();
                EquippedTomeByHumanoid[humanoid] = state;
            }

            return state;
        }

        private static bool IsValidEquippedTome(Humanoid humanoid, ItemDrop.ItemData? item)
        {
            if (humanoid == null)
                return false;

            if (item is null)
                return false;

            if (!IsTomeItem(item))
                return false;

            if (!item.m_equipped)
                return false;

            Inventory? inventory = humanoid.GetInventory();
            if (inventory is null)
                return false;

            // Fails once the item has been dropped or moved out of this humanoid's inventory,
            // which makes GetEquippedTome rescan.
            return inventory.ContainsItem(item);
        }
    }
}
