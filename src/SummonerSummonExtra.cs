/*
 * Registers three equip status effects, each on its own grimoire item prefab, and lets summoning
 * code ask which one a character has. SummonerSummonExtra checks tier 03 first, then 02, then 01,
 * and reads that tier's config values to get extra summon slots, a summon health-cost bonus and a
 * player max-health penalty. Harmony patches lower players' max health by that penalty, clamp
 * current health when one of these effects is set up, and suppress the HUD health-bar flash while
 * any of them is active. SummonerAssetLoader supplies the icons, finding the bundle once and
 * caching it.
 */
using BepInEx.Configuration;
using HarmonyLib;
using ItemManager;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace Vikings_Summoner;

/// <summary>
/// The three effects differ only in their suffix: name, text keys, icon and target prefab. Each
/// effect is attached to one item prefab.
/// </summary>
internal static class SummonerStatusEffectManager
{
    internal static void Register()
    {
        StatusEffectManager.CustomSE effect1 =
            new("SE_Summon_extra_01");

        effect1.Type = StatusEffectManager.EffectType.Equip;
        effect1.Effect.m_name = "$se_book_grimoire_extra_01";
        effect1.Effect.m_tooltip = "$se_book_grimoire_extra_01_tooltip";
        effect1.Effect.m_startMessageType =
            MessageHud.MessageType.Center;
        effect1.Effect.m_startMessage = "";
        effect1.Effect.m_stopMessageType =
            MessageHud.MessageType.Center;
        effect1.Effect.m_stopMessage = "";
        effect1.Effect.m_category = "Equipment";
        effect1.Effect.m_ttl = 0f;
        effect1.Effect.m_flashIcon = false;
        effect1.Effect.m_cooldownIcon = false;
        // GetSprite can throw if the bundle is neither loaded nor embedded, so Register depends on
        // the asset bundle being reachable.
        effect1.Effect.m_icon =
            SummonerAssetLoader.GetSprite("extra_summon_ico_01");

        effect1.AddSEToPrefab(effect1, "RD_grimoire_summons_01");

        StatusEffectManager.CustomSE effect2 =
            new("SE_Summon_extra_02");

        effect2.Type = StatusEffectManager.EffectType.Equip;
        effect2.Effect.m_name = "$se_book_grimoire_extra_02";
        effect2.Effect.m_tooltip = "$se_book_grimoire_extra_02_tooltip";
        effect2.Effect.m_startMessageType =
            MessageHud.MessageType.Center;
        effect2.Effect.m_startMessage = "";
        effect2.Effect.m_stopMessageType =
            MessageHud.MessageType.Center;
        effect2.Effect.m_stopMessage = "";
        effect2.Effect.m_category = "Equipment";
        effect2.Effect.m_ttl = 0f;
        effect2.Effect.m_flashIcon = false;
        effect2.Effect.m_cooldownIcon = false;
        effect2.Effect.m_icon =
            SummonerAssetLoader.GetSprite("extra_summon_ico_02");

        effect2.AddSEToPrefab(effect2, "RD_grimoire_summons_02");

        StatusEffectManager.CustomSE effect3 =
            new("SE_Summon_extra_03");

        effect3.Type = StatusEffectManager.EffectType.Equip;
        effect3.Effect.m_name = "$se_book_grimoire_extra_03";
        effect3.Effect.m_tooltip = "$se_book_grimoire_extra_03_tooltip";
        effect3.Effect.m_startMessageType =
            MessageHud.MessageType.Center;
        effect3.Effect.m_startMessage = "";
        effect3.Effect.m_stopMessageType =
            MessageHud.MessageType.Center;
        effect3.Effect.m_stopMessage = "";
        effect3.Effect.m_category = "Equipment";
        effect3.Effect.m_ttl = 0f;
        effect3.Effect.m_flashIcon = false;
        effect3.Effect.m_cooldownIcon = false;
        effect3.Effect.m_icon =
            SummonerAssetLoader.GetSprite("extra_summon_ico_03");

        effect3.AddSEToPrefab(effect3, "RD_grimoire_summons_03");
    }
}

internal static class SummonerSummonExtra
{
    /// <summary>
    /// These strings must match the names registered above, because the hashes derived from them
    /// are the only way the effects are recognized.
    /// </summary>
    internal const string EffectName01 = "SE_Summon_extra_01";
    internal const string EffectName02 = "SE_Summon_extra_02";
    internal const string EffectName03 = "SE_Summon_extra_03";

    private static readonly int SummonExtraHash01 =
        EffectName01.GetStableHashCode();

    private static readonly int SummonExtraHash02 =
        EffectName02.GetStableHashCode();

    private static readonly int SummonExtraHash03 =
        EffectName03.GetStableHashCode();

    /// <summary>
    /// Matches the effect's NameHash against the three tier hashes; a null effect returns false.
    /// </summary>
    internal static bool IsSummonExtraEffect(StatusEffect? effect)
    {
        if (effect == null)
            return false;

        int hash = effect.NameHash();

        return hash == SummonExtraHash01
               || hash == SummonExtraHash02
               || hash == SummonExtraHash03;
    }

    internal static bool HasSummonExtraEffect(Humanoid owner)
    {
        SEMan? seman = GetSeman(owner);

        if (seman == null)
            return false;

        return seman.HaveStatusEffect(SummonExtraHash01)
               || seman.HaveStatusEffect(SummonExtraHash02)
               || seman.HaveStatusEffect(SummonExtraHash03);
    }

    /// <summary>
    /// The highest tier is checked first, so if several tiers are present tier 03's value wins.
    /// Negative config values become 0.
    /// </summary>
    internal static int GetExtraMaxSummons(Character? owner)
    {
        SEMan? seman = GetSeman(owner);

        if (seman == null)
            return 0;

        if (seman.HaveStatusEffect(SummonExtraHash03))
        {
            return Mathf.Max(
                0,
                Vikings_SummonerPlugin
                    .CE_GrimoireIIIExtraMaxSummons.Value);
        }

        if (seman.HaveStatusEffect(SummonExtraHash02))
        {
            return Mathf.Max(
                0,
                Vikings_SummonerPlugin
                    .CE_GrimoireIIExtraMaxSummons.Value);
        }

        if (seman.HaveStatusEffect(SummonExtraHash01))
        {
            return Mathf.Max(
                0,
                Vikings_SummonerPlugin
                    .CE_GrimoireIExtraMaxSummons.Value);
        }

        return 0;
    }

    /// <summary>
    /// Both the base and the result are floored at 1. For example, a base of 0 becomes 1, and with
    /// tier extra 2 the result is 3.
    /// </summary>
    internal static int ApplyExtraMaxSummons(
        Character? owner,
        int baseMaxInstances)
    {
        int baseLimit = Mathf.Max(1, baseMaxInstances);
        int extra = GetExtraMaxSummons(owner);

        return Mathf.Max(1, baseLimit + extra);
    }

    internal static float GetSummonHealthCostPercentBonus(
        Character? owner)
    {
        SEMan? seman = GetSeman(owner);

        if (seman == null)
            return 0f;

        if (seman.HaveStatusEffect(SummonExtraHash03))
        {
            return Mathf.Max(
                0f,
                Vikings_SummonerPlugin
                    .CE_GrimoireIIISummonHealthCostBonusPercent.Value);
        }

        if (seman.HaveStatusEffect(SummonExtraHash02))
        {
            return Mathf.Max(
                0f,
                Vikings_SummonerPlugin
                    .CE_GrimoireIISummonHealthCostBonusPercent.Value);
        }

        if (seman.HaveStatusEffect(SummonExtraHash01))
        {
            return Mathf.Max(
                0f,
                Vikings_SummonerPlugin
                    .CE_GrimoireISummonHealthCostBonusPercent.Value);
        }

        return 0f;
    }

    /// <summary>
    /// A 25 percent bonus gives 1.25, so ApplySummonHealthCostMultiplier turns a base cost of 20
    /// into 25. Non-positive base costs return 0.
    /// </summary>
    internal static float GetSummonHealthCostMultiplier(
        Character? owner)
    {
        float bonusPercent = GetSummonHealthCostPercentBonus(owner);

        return 1f + (bonusPercent / 100f);
    }

    internal static float ApplySummonHealthCostMultiplier(
        Character? owner,
        float baseCost)
    {
        if (baseCost <= 0f)
            return 0f;

        return baseCost * GetSummonHealthCostMultiplier(owner);
    }

    internal static float GetPlayerMaxHealthPenaltyPercent(
        Character? owner)
    {
        SEMan? seman = GetSeman(owner);

        if (seman == null)
            return 0f;

        if (seman.HaveStatusEffect(SummonExtraHash03))
        {
            return Mathf.Max(
                0f,
                Vikings_SummonerPlugin
                    .CE_GrimoireIIIPlayerMaxHealthPenaltyPercent.Value);
        }

        if (seman.HaveStatusEffect(SummonExtraHash02))
        {
            return Mathf.Max(
                0f,
                Vikings_SummonerPlugin
                    .CE_GrimoireIIPlayerMaxHealthPenaltyPercent.Value);
        }

        if (seman.HaveStatusEffect(SummonExtraHash01))
        {
            return Mathf.Max(
                0f,
                Vikings_SummonerPlugin
                    .CE_GrimoireIPlayerMaxHealthPenaltyPercent.Value);
        }

        return 0f;
    }

    /// <summary>
    /// For example, max health 200 with a 30 percent penalty gives 140. The penalty is clamped to
    /// at most 90 percent, so 200 can drop no lower than 20, and the result is never below 1.
    /// Values of 1 or less are returned unchanged.
    /// </summary>
    internal static float ApplyPlayerMaxHealthPenalty(
        Character? owner,
        float baseMaxHealth)
    {
        if (baseMaxHealth <= 1f)
            return baseMaxHealth;

        float penaltyPercent =
            GetPlayerMaxHealthPenaltyPercent(owner);

        penaltyPercent = Mathf.Clamp(penaltyPercent, 0f, 90f);

        if (penaltyPercent <= 0f)
            return baseMaxHealth;

        return Mathf.Max(
            1f,
            baseMaxHealth * (1f - (penaltyPercent / 100f)));
    }

    /// <summary>
    /// GetMaxHealth passes through the postfix below, so penaltyMax already includes the penalty.
    /// Only the instance that owns the character writes its health.
    /// </summary>
    internal static void ClampPlayerHealthToPenaltyMax(
        Character? owner)
    {
        if (owner == null)
            return;

        if (!owner.IsPlayer())
            return;

        if (!owner.IsOwner())
            return;

        float penaltyMax = owner.GetMaxHealth();
        float currentHealth = owner.GetHealth();

        if (currentHealth > penaltyMax)
            owner.SetHealth(penaltyMax);
    }

    /// <summary>
    /// The second null check catches destroyed Unity objects. Unity overloads ==, but the type
    /// pattern does not use that overload.
    /// </summary>
    private static SEMan? GetSeman(Character? owner)
    {
        if (owner is not Humanoid humanoid)
            return null;

        if (humanoid == null)
            return null;

        return humanoid.m_seman;
    }
}

/// <summary>
/// Applies to every player character; the penalty comes from the effects on that character's own
/// SEMan.
/// </summary>
[HarmonyPatch(typeof(Character), nameof(Character.GetMaxHealth))]
internal static class Character_GetMaxHealth_SummonExtraPenalty_Patch
{
    [HarmonyPostfix]
    private static void Postfix(
        Character __instance,
        ref float __result)
    {
        if (__instance == null)
            return;

        if (!__instance.IsPlayer())
            return;

        __result =
            SummonerSummonExtra.ApplyPlayerMaxHealthPenalty(
                __instance,
                __result);
    }
}

/// <summary>
/// Runs after every StatusEffect.Setup, but only the extra-summon effects clamp health. This way
/// current health drops to the lower maximum as soon as the effect starts.
/// </summary>
[HarmonyPatch(typeof(StatusEffect), nameof(StatusEffect.Setup))]
internal static class StatusEffect_Setup_SummonExtraHealthClamp_Patch
{
    [HarmonyPostfix]
    private static void Postfix(
        StatusEffect __instance,
        Character character)
    {
        if (!SummonerSummonExtra.IsSummonExtraEffect(__instance))
            return;

        SummonerSummonExtra.ClampPlayerHealthToPenaltyMax(character);
    }
}

/// <summary>
/// Returning false skips the health-bar flash while the local player has any extra-summon effect.
/// With no local player, vanilla runs.
/// </summary>
[HarmonyPatch(typeof(Hud), nameof(Hud.FlashHealthBar))]
internal static class Hud_FlashHealthBar_SummonExtra_Patch
{
    private static bool Prefix()
    {
        Player? player = Player.m_localPlayer;

        if (player == null)
            return true;

        return !SummonerSummonExtra.HasSummonExtraEffect(player);
    }
}

internal static class SummonerAssetLoader
{
    private const string BundleName = "rd_armor";
    private const string ResourceName = "Vikings_Summoner.assets.rd_armor";

    private static AssetBundle? _bundle;

    internal static Sprite? GetSprite(string name)
    {
        if (string.IsNullOrWhiteSpace(name))
            return null;

        LoadBundle();

        return _bundle != null
            ? _bundle.LoadAsset<Sprite>(name)
            : null;
    }

    private static void LoadBundle()
    {
        if (_bundle != null)
            return;

        // Reuses a bundle named rd_armor that is already loaded, compared case-insensitively,
        // instead of loading it again from the embedded resource.
        foreach (AssetBundle loadedBundle in
                 AssetBundle.GetAllLoadedAssetBundles())
        {
            if (loadedBundle == null)
                continue;

            string loadedBundleName = loadedBundle.name ?? string.Empty;

            if (loadedBundleName.Equals(
                    BundleName,
                    System.StringComparison.OrdinalIgnoreCase))
            {
                _bundle = loadedBundle;
                return;
            }
        }

        // Fallback: reads the embedded resource into a byte array for LoadFromMemory. It throws if
        // the resource is missing, empty or fails to load, and a success is cached in _bundle so
        // later calls return early.
        Assembly assembly = Assembly.GetExecutingAssembly();

        using Stream? stream =
            assembly.GetManifestResourceStream(ResourceName);

        if (stream == null)
        {
            throw new FileNotFoundException(
                "Embedded asset bundle 'Vikings_Summoner.assets.rd_armor' was not found.");
        }

        using MemoryStream memoryStream = new MemoryStream();

        stream.CopyTo(memoryStream);

        byte[] bundleData = memoryStream.ToArray();

        if (bundleData.Length == 0)
        {
            throw new InvalidDataException(
                "Embedded asset bundle 'Vikings_Summoner.assets.rd_armor' is empty.");
        }

        _bundle = AssetBundle.LoadFromMemory(bundleData);

        if (_bundle == null)
        {
            throw new InvalidDataException(
                "Failed to load asset bundle 'rd_armor' from embedded resource 'Vikings_Summoner.assets.rd_armor'.");
        }
    }
}
