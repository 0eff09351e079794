/*
 * Keeps a short window during which the HUD damage flash is skipped. The Attack.Update prefix
 * opens it when a player's attack uses a summon staff or totem. Mark records the frame and a
 * two-count budget, and Tick spends one count after each Attack.Update call. ShouldSuppress holds
 * while counts remain and fewer than two frames have passed since the last Mark.
 */
using System;
using System.Reflection;
using HarmonyLib;

namespace Vikings_Summoner
{
    internal static class VS_SummonHealthCostFlashSuppressor
    {
        private static int _suppressFrames;
        private static int _markedFrame;

        private static readonly FieldInfo FI_AttackCharacter =
            AccessTools.Field(typeof(Attack), "m_character");

        private static readonly FieldInfo FI_AttackWeapon =
            AccessTools.Field(typeof(Attack), "m_weapon");

        internal static bool ShouldSuppress
        {
            // For example, after a Mark at frame 100, frames 100 and 101 can suppress, while frame
            // 102 cannot, even if counts remain.
            get { return _suppressFrames > 0 && UnityEngine.Time.frameCount - _markedFrame < 2; }
        }

        internal static void Mark()
        {
            _suppressFrames = 2;
            _markedFrame = UnityEngine.Time.frameCount;
        }

        internal static void Tick()
        {
            if (_suppressFrames > 0)
            {
                _suppressFrames--;
            }
        }

        internal static bool IsSummonAttack(Attack attack)
        {
            if (attack == null)
            {
                return false;
            }

            if (FI_AttackCharacter == null || FI_AttackWeapon == null)
            {
                return false;
            }

            Character owner = FI_AttackCharacter.GetValue(attack) as Character;
            if (owner == null || !owner.IsPlayer())
            {
                return false;
            }

            ItemDrop.ItemData weapon = FI_AttackWeapon.GetValue(attack) as ItemDrop.ItemData;
            string prefab;
            if (!SummonerLookup.TryGetDropPrefabName(weapon, out prefab))
            {
                return false;
            }

            return IsSummonCostWeaponPrefab(prefab);
        }

        private static bool IsSummonCostWeaponPrefab(string prefab)
        {
            if (string.IsNullOrWhiteSpace(prefab))
            {
                return false;
            }

            // A prefab counts if the summoner registry knows it as a totem or its name has either
            // summoner prefix, compared case-sensitively.
            return SummonerRegistry.TryGetByTotemPrefab(prefab, out _)
                || prefab.StartsWith("RD_inv_staff", StringComparison.Ordinal)
                || prefab.StartsWith("RD_totem_inv", StringComparison.Ordinal);
        }
    }
}
