/*
 * Plugin entry point: every Awake loads localization and sets Instance, but only the first Awake
 * in the process runs the rest. That first run binds configuration, calls each registration step,
 * optionally adds a Tome slot, applies Harmony patches and initializes the audio mixer. Saving on
 * config set is turned off while this runs, and a single Save follows it. SetupConfigWatcher is
 * called last.
 */
using System.IO;
using System.Runtime.CompilerServices;
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using ServerSync;

namespace Vikings_Summoner
{
    [BepInPlugin(ModGUID, ModName, ModVersion)]
    [BepInDependency("Azumatt.AzuExtendedPlayerInventory", BepInDependency.DependencyFlags.SoftDependency)]
    public partial class Vikings_SummonerPlugin : BaseUnityPlugin
    {
        /// <summary>
        /// Passed as the slot name when the Tome slot is added to AzuExtendedPlayerInventory.
        /// </summary>
        internal const string TomeSlotNameToken = "$vs_tome_slot_name";
        /// <summary>
        /// Stays null until InitializeTomeSlot binds it during the first Awake.
        /// </summary>
        internal static ConfigEntry<bool>? CE_TomeSlot_Enabled;
        internal const string ModName = "Vikings_Summoner";
        internal const string ModVersion = "1.5.4";
        internal const string Author = "caldebex";
        /// <summary>
        /// Author and mod name joined by a dot; also used as the Harmony instance id, so every
        /// patch applied by PatchAll belongs to this id.
        /// </summary>
        private const string ModGUID = Author + "." + ModName;
        private const string SummonProgressionDescription = "Defines summon scaling by Blood Magic level. Values below the first range block the summon.\nFormat: MinBloodMagic-MaxBloodMagic:SummonStars:MaxSummons.";
        internal static Vikings_SummonerPlugin Instance;
        internal static ConfigEntry<float>? CE_SummonDecayFullHealthTimePercent;
        internal static ConfigEntry<float>? CE_SummonDecayTickInterval;

        internal static ConfigEntry<bool> CE_IdleSfxOverrideEnabled;
        internal static ConfigEntry<VS_SfxLanguageMode> CE_IdleSfxLanguageMode;
        internal static ConfigEntry<float> CE_IdleSfxSoundInterval;
        internal static ConfigEntry<float> CE_IdleSfxSoundChance;

        internal static ConfigEntry<int> CE_GrimoireIExtraMaxSummons;
        internal static ConfigEntry<int> CE_GrimoireIIExtraMaxSummons;
        internal static ConfigEntry<int> CE_GrimoireIIIExtraMaxSummons;
        internal static ConfigEntry<float> CE_GrimoireISummonHealthCostBonusPercent;
        internal static ConfigEntry<float> CE_GrimoireIISummonHealthCostBonusPercent;
        internal static ConfigEntry<float> CE_GrimoireIIISummonHealthCostBonusPercent;
        internal static ConfigEntry<float> CE_GrimoireIPlayerMaxHealthPenaltyPercent;
        internal static ConfigEntry<float> CE_GrimoireIIPlayerMaxHealthPenaltyPercent;
        internal static ConfigEntry<float> CE_GrimoireIIIPlayerMaxHealthPenaltyPercent;
        internal static ConfigEntry<bool> CE_ActiveSummonHealthRegenDebuffEnabled;
        internal static ConfigEntry<float> CE_ActiveSummonHealthRegenPenaltyPerSummon;

        private readonly Harmony _harmony = new(ModGUID);

        private static bool _bootstrapped;

        internal static ConfigSync? ConfigSync;
        private static ConfigEntry<bool>? _serverConfigLocked;
        private FileSystemWatcher? _configWatcher;
        private long _lastCfgWrite = 0;
        private bool _reloadScheduled;
        private bool _watcherReady;


        internal void InitializeTomeSlot()
        {
            // Read only here, during the one-time startup path, so a changed value does nothing
            // until the next launch, as its description says.
            CE_TomeSlot_Enabled = config(
                "01 - General",
                "Tome Slot",
                true,
                "Show the Tome slot in AzuExtendedPlayerInventory. Grimoires can still be equipped without it. Requires restart.",
                synchronizedSetting: false);

            // Needs both the setting and the soft dependency; when AzuExtendedPlayerInventory is
            // not loaded, no slot is added and grimoires stay usable without it.
            if (CE_TomeSlot_Enabled.Value && SummonerAzuApi.IsLoaded())
            {
                // The first lambda uses the Player overload of GetEquippedTome, which returns null
                // for a null player; IsTomeItem decides which items the slot accepts.
                SummonerAzuApi.AddSlot(
                    TomeSlotNameToken,
                    player => SummonerTomeSlot.GetEquippedTome(player),
                    item => SummonerTomeSlot.IsTomeItem(item));
            }
        }
        private void Awake()
        {
            LocalizationManager.Localizer.Load();
            // Assigned before the guard so a repeated Awake still updates Instance, while the
            // registration below never runs twice.
            Instance = this;
            if (_bootstrapped) return;
            _bootstrapped = true;
            bool saveOnSet = Config.SaveOnConfigSet;
            // Suspends per-entry saves while the binds below run; the finally block restores the
            // old flag even if a step throws, though in that case the Save and SetupConfigWatcher
            // after it are skipped.
            Config.SaveOnConfigSet = false;
            try
            {
                SetupServerSyncAndWatcher();
                SetupBinds();

                SummonerDynamicTooltips.Register();
                SummonerPrefabs.Register();
                SummonerGameObjects.Register();
                SummonerStaffs.Register();
                SummonerArmors.Register();
                SummonerTotems.Register();
                SummonerWorkBench.Register();
                SummonerSummonWeapons.Register();
                SummonerFood.Register();
                SummonerGrimoires.Register();
                SummonerVoice.Setup();
                InitializeTomeSlot();
                SummonerStatusEffectManager.Register();
                // Patching happens after every registration call above, and the compat step then
                // receives the same Harmony instance.
                _harmony.PatchAll();
                AzuUtilityExclusivityCompat.Apply(_harmony, Logger);

                SummonerAudioMixer.Initialize(this);
            }
            finally
            {
                Config.SaveOnConfigSet = saveOnSet;
            }

            // Writes every entry bound above to disk in one save, before SetupConfigWatcher is
            // called.
            Config.Save();
            SetupConfigWatcher();
        }
    }
}
