/*
 * Lowers a player's health regeneration by a set amount for each active summon they own.
 * UpdateDebuff counts the player's loaded, living summons that are not being removed. It removes
 * the effect when the feature is off, when no owner identity is found or when the count is zero.
 * Otherwise it registers the template in ObjectDB, adds the effect if it is missing, and sets its
 * multiplier and icon count. EnsureUpdater attaches a SummonerOwnerDebuffUpdater to the local
 * player.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Vikings_Summoner
{
    internal sealed class SummonerOwnerRegenDebuff : SE_Stats
    {
        internal const string EffectName = "SE_VS_SummonOwnerRegenDebuff";
        private int _activeSummons;
        private string _iconText = string.Empty;

        /// <summary>
        /// A negative count becomes 0. The icon text is rebuilt only when the count changes, and it
        /// is blank at zero.
        /// </summary>
        internal void SetActiveSummons(int activeSummons)
        {
            if (activeSummons < 0) activeSummons = 0;
            if (activeSummons == _activeSummons) return;

            _activeSummons = activeSummons;
            _iconText = activeSummons > 0
                ? activeSummons.ToString()
                : string.Empty;
        }

        public override string GetIconText()
        {
            // When the effect is on something other than a Player, no icon text is shown.
            if (!(m_character is Player)) return "";

            return _iconText;
        }

        /// <summary>
        /// In the tooltip format, {0} is the active count and {1} is the regen penalty in percent
        /// with one decimal. For example, a multiplier of 0.85 shows "15".
        /// </summary>
        public override string GetTooltipString()
        {
            int active = m_character is Player ? _activeSummons : 0;
            float penalty = Mathf.Max(
                0f,
                (1f - m_healthRegenMultiplier) * 100f);

            string format = m_tooltip;

            if (Localization.instance != null
                && !string.IsNullOrWhiteSpace(format))
            {
                format = Localization.instance.Localize(format);
            }

            if (string.IsNullOrWhiteSpace(format))
                return string.Empty;

            return string.Format(
                format,
                active,
                penalty.ToString("0.#"));
        }
    }

    internal static class SummonerOwnerDebuff
    {
        /// <summary>
        /// Hash of the effect name, used as the key for every status-effect call below. It matches
        /// the template's name.
        /// </summary>
        private static readonly int EffectHash =
            StringExtensionMethods.GetStableHashCode(SummonerOwnerRegenDebuff.EffectName);

        private static SummonerOwnerRegenDebuff _template;

        /// <summary>
        /// The template is built once and kept in a static field. Its multiplier starts at 1,
        /// meaning no penalty, until UpdateDebuff sets it on the live effect.
        /// </summary>
        internal static void EnsureRegistered()
        {
            if (_template != null) return;

            _template = ScriptableObject.CreateInstance<SummonerOwnerRegenDebuff>();

            _template.name = SummonerOwnerRegenDebuff.EffectName;
            _template.m_name = "$vs_summon_regen_burden_name";
            _template.m_tooltip = "$vs_summon_regen_burden_tooltip";
            _template.m_category = "Equipment";
            _template.m_icon = SummonerAssetLoader.GetSprite("ico_debuff");

            _template.m_flashIcon = false;
            _template.m_cooldownIcon = false;

            _template.m_startMessageType = MessageHud.MessageType.Center;
            _template.m_startMessage = "";
            _template.m_stopMessageType = MessageHud.MessageType.Center;
            _template.m_stopMessage = "";

            _template.m_ttl = 0f;
            _template.m_healthRegenMultiplier = 1f;
        }

        /// <summary>
        /// The template is added to ObjectDB only once, and UpdateRegisters is called so that
        /// adding the effect by hash can find it.
        /// </summary>
        internal static void EnsureInObjectDb()
        {
            EnsureRegistered();

            if (ObjectDB.instance == null || _template == null) return;
            if (ObjectDB.instance.m_StatusEffects.Contains(_template)) return;

            ObjectDB.instance.m_StatusEffects.Add(_template);
            ObjectDB.instance.UpdateRegisters();
        }

        /// <summary>
        /// Only markers in SummonerMarker.Active are counted, so summons that are not loaded do not
        /// count. The result is 0 when the owner identity cannot be found.
        /// </summary>
        internal static int CountActiveSummons(Player owner)
        {
            string steamId;
            long playerId;
            if (!SummonerOwnerIdentity.TryGetOwnerIdentity(owner, out steamId, out playerId)) return 0;

            int count = 0;
            List<SummonerMarker> active = SummonerMarker.Active;

            for (int i = 0; i < active.Count; i++)
            {
                SummonerMarker marker = active[i];
                if (!marker) continue;

                Character character = marker.Creature;
                if (character == null || character.IsDead()) continue;

                ZDO zdo = marker.GetZDO();
                if (zdo == null) continue;
                if (zdo.GetBool("vs_summon_removing", false)) continue;

                if (!SummonerOwnerIdentity.IsSameOwner(zdo, steamId, playerId)) continue;

                count++;
            }

            return count;
        }

        /// <summary>
        /// For example, a penalty of 0.1 per summon with 3 summons gives 0.7, while 12 summons
        /// would give −0.2, which is raised to 0.
        /// </summary>
        internal static float CalculateHealthRegenMultiplier(int activeSummons)
        {
            float penaltyPerSummon = Mathf.Max(
                0f,
                Vikings_SummonerPlugin.CE_ActiveSummonHealthRegenPenaltyPerSummon.Value);

            float multiplier = 1f - (activeSummons * penaltyPerSummon);
            return Mathf.Max(0f, multiplier);
        }

        internal static void UpdateDebuff(Player player)
        {
            if (player == null) return;

            SEMan seman = player.m_seman;
            if (seman == null) return;

            if (!Vikings_SummonerPlugin.CE_ActiveSummonHealthRegenDebuffEnabled.Value)
            {
                seman.RemoveStatusEffect(EffectHash, true);
                return;
            }

            string ownerId;
            string ownerName;
            if (!TryResolveOwner(player, out ownerId, out ownerName))
            {
                seman.RemoveStatusEffect(EffectHash, true);
                return;
            }

            int activeSummons = CountActiveSummons(player);

            if (activeSummons <= 0)
            {
                seman.RemoveStatusEffect(EffectHash, true);
                return;
            }

            EnsureInObjectDb();

            // An existing effect is reused. The type check keeps a different effect that has the
            // same hash from being changed.
            StatusEffect status = seman.GetStatusEffect(EffectHash);
            SummonerOwnerRegenDebuff debuff = status as SummonerOwnerRegenDebuff;

            if (debuff == null)
            {
                status = seman.AddStatusEffect(
                    EffectHash,
                    true,
                    0,
                    0f,
                    -1);

                debuff = status as SummonerOwnerRegenDebuff;
                if (debuff == null) return;
            }

            // The multiplier is set on the player's live effect on every update, so it follows
            // changes in the count.
            debuff.m_healthRegenMultiplier =
                CalculateHealthRegenMultiplier(activeSummons);

            debuff.SetActiveSummons(activeSummons);
        }

        /// <summary>
        /// Only the local player with a valid owner identity gets the updater, and it is added only
        /// once.
        /// </summary>
        internal static void EnsureUpdater(Player player)
        {
            if (player == null) return;
            if (player != Player.m_localPlayer) return;

            string steamId;
            string ownerName;
            if (!TryResolveOwner(player, out steamId, out ownerName)) return;

            if (!player.TryGetComponent<SummonerOwnerDebuffUpdater>(out _))
                player.gameObject.AddComponent<SummonerOwnerDebuffUpdater>();
        }

        internal static bool HasValidOwnerIdentity(Player player)
        {
            string steamId;
            string ownerName;
            return TryResolveOwner(player, out steamId, out ownerName);
        }

        private static bool TryResolveOwner(Player player, out string steamId, out string ownerName)
        {
            return SummonerOwnerIdentity.TryGetSteamIdentity(player, out steamId, out ownerName);
        }
    }
}
