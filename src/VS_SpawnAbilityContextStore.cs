/*
 * Keeps the owner character and weapon item that each SpawnAbility instance was set up with. They
 * are held in a weak table, so an entry lives only as long as its ability object does. Set
 * replaces any earlier entry, the getters return null when nothing is stored, and Clear drops the
 * entry.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Vikings_Summoner
{
    internal static class VS_SpawnAbilityContextStore
    {
        private sealed class SpawnSetupContext
        {
            internal Character? Owner;
            internal ItemDrop.ItemData? Weapon;
        }

        private static readonly ConditionalWeakTable<SpawnAbility, SpawnSetupContext> Table =
            new ConditionalWeakTable<SpawnAbility, SpawnSetupContext>();

        internal static void Set(SpawnAbility ability, Character? owner, ItemDrop.ItemData? weapon)
        {
            if (ability == null)
                return;

            // ConditionalWeakTable.Add throws on an existing key, so the old entry is removed
            // first; this makes a repeated Set overwrite rather than fail.
            Table.Remove(ability);
            Table.Add(ability, new SpawnSetupContext
            {
                Owner = owner,
                Weapon = weapon
            });
        }

        internal static Character? GetOwner(SpawnAbility ability)
        {
            if (ability != null && Table.TryGetValue(ability, out var ctx))
                return ctx.Owner;
            return null;
        }

        internal static ItemDrop.ItemData? GetWeapon(SpawnAbility ability)
        {
            if (ability != null && Table.TryGetValue(ability, out var ctx))
                return ctx.Weapon;
            return null;
        }

        internal static void Clear(SpawnAbility ability)
        {
            if (ability == null)
                return;
            Table.Remove(ability);
        }
    }
}
