/*
 * Applies a health-regeneration penalty effect to a player that scales with how many of their
 * summons are alive. A single template effect is created lazily and added to ObjectDB when
 * ObjectDB awakes or when it is first needed. Players get a per-player updater component from the
 * SetPlayerID and Start hooks once their Steam identity resolves. UpdateDebuff counts live summons
 * and either removes the effect or adds it with a multiplier derived from the configured
 * per-summon penalty.
 */
using System;
using UnityEngine;

namespace Vikings_Summoner
{
    internal static class VS_SummonOwnerDebuffRuntime
    {
        /// <summary>
        /// Hashed from the same name given to the template, so lookups by hash find it.
        /// </summary>
        private static readonly int EffectHash = "SE_VS_SummonOwnerRegenDebuff".GetStableHashCode();

        private static VS_SummonOwnerRegenDebuff? _template;

        internal static void EnsureRegistered()
        {
            if (_template != null)
                return;

            _template = ScriptableObject.CreateInstance<VS_SummonOwnerRegenDebuff>();
            _template.name = "SE_VS_SummonOwnerRegenDebuff";
            _template.m_name = "$vs_summon_regen_burden_name";
            _template.m_tooltip = "$vs_summon_regen_burden_tooltip";
            _template.m_category = "Equipment";
            _template.m_icon = Vikings_Summoner_AssetLoader.GetSprite("ico_debuff");
            _template.m_flashIcon = false;
            _template.m_cooldownIcon = false;
            _template.m_startMessageType = MessageHud.MessageType.Center;
            _template.m_startMessage = "";
            _template.m_stopMessageType = MessageHud.MessageType.Center;
            _template.m_stopMessage = "";
            _template.m_ttl = 0f;
            // The multiplier starts neutral at one; UpdateDebuff writes the real value on the
            // instance the player holds.
            _template.m_healthRegenMultiplier = 1f;
        }

        internal static void EnsureInObjectDb()
        {
            EnsureRegistered();
            if (ObjectDB.instance == null || _template == null)
                return;
            // The Contains check keeps repeated calls from adding the template twice, and
            // UpdateRegisters refreshes ObjectDB's lookups so AddStatusEffect by hash can resolve
            // it.
            if (ObjectDB.instance.m_StatusEffects.Contains(_template))
                return;

            ObjectDB.instance.m_StatusEffects.Add(_template);
            ObjectDB.instance.UpdateRegisters();
        }

        /// <summary>
        /// Counts characters that carry a summon marker, are alive, have a valid ZDO, are not
        /// flagged as being removed, and are owned by this player's Steam id. Returns zero when the
        /// identity cannot be resolved.
        /// </summary>
        internal static int CountActiveSummons(Player owner)
        {
            if (!TryResolveOwner(owner, out var ownerId, out _))
                return 0;

            int count = 0;
            var all = Character.GetAllCharacters();
            if (all == null || all.Count == 0)
                return 0;

            foreach (var c in all)
            {
                if (!c)
                    continue;

                if (!c.TryGetComponent<VS_SummonMarker>(out _))
                    continue;

                if (c.IsDead())
                    continue;

                ZNetView? netView = c.GetComponent<ZNetView>();
                if (netView == null || !netView.IsValid())
                    continue;

                ZDO? zdo = netView.GetZDO();
                // Summons already flagged by VS_SummonRemoval are excluded, so a summon in
                // mid-removal no longer adds to the penalty.
                if (zdo != null &&
                    !zdo.GetBool(VS_SummonRemoval.ZdoRemoving, false) &&
                    VS_SteamOwnerIdentity.IsSameOwner(zdo, ownerId))
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Negative config values clamp to zero and the result never drops below zero. For example,
        /// a penalty of 0.25 with 3 summons gives 1 - 0.75 = 0.25, while 5 summons gives 1 - 1.25,
        /// clamped to 0.
        /// </summary>
        internal static float CalculateHealthRegenMultiplier(int activeSummons)
        {
            float penaltyPerSummon = Mathf.Max(0f, Vikings_SummonerPlugin.CE_ActiveSummonHealthRegenPenaltyPerSummon.Value);
            return Mathf.Max(0f, 1f - (activeSummons * penaltyPerSummon));
        }

        internal static void UpdateDebuff(Player player)
        {
            if (player == null)
                return;

            SEMan? seMan = player.m_seman;
            if (seMan == null)
                return;

            // Disabling the feature also strips an effect applied earlier, so a config toggle
            // takes hold at the next update.
            if (!Vikings_SummonerPlugin.CE_ActiveSummonHealthRegenDebuffEnabled.Value)
            {
                seMan.RemoveStatusEffect(EffectHash, true);
                return;
            }

            if (!TryResolveOwner(player, out _, out _))
            {
                // Never operate with unresolved owner identity.
                seMan.RemoveStatusEffect(EffectHash, true);
                return;
            }

            int active = CountActiveSummons(player);
            if (active <= 0)
            {
                seMan.RemoveStatusEffect(EffectHash, true);
                return;
            }

            // Registration is rechecked here so AddStatusEffect by hash can resolve the template.
            EnsureInObjectDb();

            var existing = seMan.GetStatusEffect(EffectHash) as VS_SummonOwnerRegenDebuff;
            if (existing == null)
            {
                if (seMan.AddStatusEffect(EffectHash, true, 0, 0f, -1) is not VS_SummonOwnerRegenDebuff created)
                    return;
                existing = created;
            }

            // The multiplier is rewritten on every update, so it follows summons being added or
            // lost.
            existing.m_healthRegenMultiplier = CalculateHealthRegenMultiplier(active);
        }

        internal static void EnsureUpdater(Player? player)
        {
            if (player == null)
                return;

            // Only ensure the updater for players with valid Steam identity.
            if (!TryResolveOwner(player, out _, out _))
                return;

            // Added at most once per player object, since both hooks may call this.
            if (!player.TryGetComponent<VS_SummonOwnerDebuffUpdater>(out _))
                player.gameObject.AddComponent<VS_SummonOwnerDebuffUpdater>();
        }

        internal static bool HasValidOwnerIdentity(Player player)
        {
            return TryResolveOwner(player, out _, out _);
        }

        private static bool TryResolveOwner(Player player, out string steamId, out string ownerName)
        {
            return VS_SteamOwnerIdentity.TryGetSteamIdentity(player, out steamId, out ownerName);
        }
    }

    [HarmonyLib.HarmonyPatch(typeof(ObjectDB), "Awake")]
    internal static class Patch_ObjectDB_Awake_SummonOwnerDebuff
    {
        private static void Postfix()
        {
            VS_SummonOwnerDebuffRuntime.EnsureInObjectDb();
        }
    }

    /// <summary>
    /// Attaching from both SetPlayerID and Start gives a second chance when the identity could not
    /// be resolved at the earlier call.
    /// </summary>
    [HarmonyLib.HarmonyPatch(typeof(Player), nameof(Player.SetPlayerID), new[] { typeof(long), typeof(string) })]
    internal static class Patch_Player_SetPlayerID_SummonOwnerDebuff
    {
        private static void Postfix(Player __instance, long playerID, string name)
        {
            if (__instance == null)
                return;
            VS_SummonOwnerDebuffRuntime.EnsureUpdater(__instance);
        }
    }

    [HarmonyLib.HarmonyPatch(typeof(Player), "Start")]
    internal static class Patch_Player_Start_SummonOwnerDebuff
    {
        private static void Postfix(Player __instance)
        {
            VS_SummonOwnerDebuffRuntime.EnsureUpdater(__instance);
        }
    }
}
