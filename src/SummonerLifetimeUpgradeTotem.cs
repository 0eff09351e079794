/*
 * Works out a summon's lifetime as its configured base plus a bonus from the quality of the totem
 * item used. ResolveWeapon picks the item to use, GetBonusSeconds looks up that item's summon
 * definition by prefab name and scales its per-level bonus, and GetFinalLifetimeSeconds adds the
 * bonus to the base lifetime.
 */
using UnityEngine;

namespace Vikings_Summoner
{
    internal static class SummonerLifetimeUpgradeTotem
    {
        /// <summary>
        /// Falls back to the owner's current weapon only when the given item is missing or has no
        /// drop prefab. An owner that is not a Humanoid yields null.
        /// </summary>
        internal static ItemDrop.ItemData ResolveWeapon(Character owner, ItemDrop.ItemData weapon)
        {
            if (weapon != null && weapon.m_dropPrefab != null)
                return weapon;

            Humanoid humanoid = owner as Humanoid;
            if (humanoid == null) return null;

            ItemDrop.ItemData current = humanoid.GetCurrentWeapon();
            if (current != null && current.m_dropPrefab != null)
                return current;

            return null;
        }

        /// <summary>
        /// Worked example: quality 3 with 20 seconds per level gives (3 − 1) × 20 = 40 seconds.
        /// Quality 1, an item with no matching summon definition, or a bonus of zero or less all
        /// give 0.
        /// </summary>
        internal static float GetBonusSeconds(Character owner, ItemDrop.ItemData weapon)
        {
            ItemDrop.ItemData resolved = ResolveWeapon(owner, weapon);
            if (resolved == null || resolved.m_dropPrefab == null)
                return 0f;

            // A quality below 1 is treated as 1, which means no bonus.
            int quality = Mathf.Max(resolved.m_quality, 1);
            if (quality <= 1) return 0f;

            string weaponPrefabName = Utils.GetPrefabName(resolved.m_dropPrefab);
            if (string.IsNullOrEmpty(weaponPrefabName))
                return 0f;

            SummonerRegistry.SummonDef summonDef;
            if (!SummonerRegistry.TryGetByTotemPrefab(weaponPrefabName, out summonDef) || summonDef == null)
                return 0f;

            float secondsPerLevel = Mathf.Max(summonDef.LifetimeUpgradeTotemCE.Value, 0f);
            if (secondsPerLevel <= 0f) return 0f;

            return (quality - 1) * secondsPerLevel;
        }

        /// <summary>
        /// For example, a base of 60 s plus a 40 s bonus gives 100 s. The result is never below
        /// 0.01.
        /// </summary>
        internal static float GetFinalLifetimeSeconds(string summonPrefab, Character owner, ItemDrop.ItemData weapon)
        {
            float baseLifetime = Mathf.Max(SummonerRegistry.Get(summonPrefab).LifetimeCE.Value, 0.01f);
            float bonus = GetBonusSeconds(owner, weapon);

            return Mathf.Max(baseLifetime + bonus, 0.01f);
        }
    }
}
