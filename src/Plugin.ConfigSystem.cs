/*
 * Defines the plugin's configuration: general settings, three grimoire tiers and one section per
 * summon spec. Every entry goes through the config helper, which tags the description with its
 * sync state and registers it with ServerSync, so ConfigSync must exist before SetupBinds runs or
 * the helper throws. A FileSystemWatcher on the config file sets a timestamp on each event and
 * starts at most one reload coroutine at a time. The coroutine waits for 0.75 s without writes,
 * reloads only when there is no network instance or this instance is the server, and retries up to
 * 3 times on I/O errors. The state these parts share is _watcherReady, _reloadScheduled and
 * _lastCfgWrite, and OnDestroy clears it.
 */
using System.IO;
using System.Runtime.CompilerServices;
using BepInEx;
using BepInEx.Configuration;
using ServerSync;

namespace Vikings_Summoner
{

    public partial class Vikings_SummonerPlugin
    {
        /// <summary>
        /// _watcherReady is cleared first so that a running reload coroutine leaves its wait loop
        /// and any event still queued is ignored. Events are then disabled before the watcher is
        /// disposed.
        /// </summary>
        private void OnDestroy()
        {
            _watcherReady = false;

            if (_configWatcher is not null)
            {
                _configWatcher.EnableRaisingEvents = false;
                _configWatcher.Dispose();
                _configWatcher = null;
            }

            _reloadScheduled = false;
        }

        /// <summary>
        /// Each entry is bound and registered with ConfigSync through config, so
        /// SetupServerSyncAndWatcher must already have run. Keys repeat across sections (for
        /// example "Extra Summons" in each grimoire tier) without clashing, because a BepInEx key
        /// is section plus name.
        /// </summary>
        private void SetupBinds()
        {
            CE_ActiveSummonHealthRegenDebuffEnabled = config(
                "01 - General",
                "Health Regen Debuff",
                true,
                "If enabled, active summons reduce the owner's health regeneration."
            );

            CE_SummonDecayFullHealthTimePercent = config(
                "01 - General",
                "Summon Decay Health",
                80f,
                "Percentage of the summon lifetime during which the summon keeps full health. After this period, health decays gradually until death."
            );

            CE_SummonDecayTickInterval = config(
                "01 - General",
                "Summon Decay Tick",
                0.5f,
                "Interval, in seconds, between summon lifetime decay updates."
            );

            // Unlike the 0 to 100 percentages above and below, this value is a fraction: by its
            // description, 0.01 means 1% per active summon.
            CE_ActiveSummonHealthRegenPenaltyPerSummon = config(
                "01 - General",
                "Health Regen Debuff Penalty",
                0.01f,
                "Health regeneration penalty per active summon. 0.01 = 1% per summon."
            );

            CE_IdleSfxOverrideEnabled = config(
                "01 - General",
                "Voice Override",
                false,
                "Allows overriding voice sound effects for summoned creatures. If disabled, summons will use the default sound effects."
            );

            CE_IdleSfxLanguageMode = config(
                "01 - General",
                "Voice Language",
                VS_SfxLanguageMode.English,
                "Portuguese_Brazilian: Uses PT-BR summon voice sounds. English: Uses EN summon voice sounds."
            );

            CE_IdleSfxSoundInterval = config(
                "01 - General",
                "Voice Sound Interval",
                45f,
                "Interval in seconds between mob voice lines."
            );

            CE_IdleSfxSoundChance = config(
                "01 - General",
                "Voice Sound Chance",
                0.7f,
                "Chance from 0 to 1 for a summon to play a voice line."
            );

            CE_GrimoireIExtraMaxSummons = config(
                "Grimoire Summoning I",
                "Extra Summons",
                1,
                "Extra maximum summons granted while Grimoire is equipped."
            );

            CE_GrimoireISummonHealthCostBonusPercent = config(
                "Grimoire Summoning I",
                "Summon Health Cost",
                5f,
                "Extra percentage added to the summon health cost multiplier while Grimoire is equipped. 10 = +10%."
            );

            CE_GrimoireIPlayerMaxHealthPenaltyPercent = config(
                "Grimoire Summoning I",
                "Player Health Penalty",
                5f,
                "Percentage reduction applied to the player's maximum health while Grimoire is equipped. 10 = -10%."
            );

            CE_GrimoireIIExtraMaxSummons = config(
                "Grimoire Summoning II",
                "Extra Summons",
                2,
                "Extra maximum summons granted while Grimoire is equipped."
            );

            CE_GrimoireIISummonHealthCostBonusPercent = config(
                "Grimoire Summoning II",
                "Summon Health Cost",
                10f,
                "Extra percentage added to the summon health cost multiplier while Grimoire is equipped. 10 = +10%."
            );

            CE_GrimoireIIPlayerMaxHealthPenaltyPercent = config(
                "Grimoire Summoning II",
                "Player Health Penalty",
                10f,
                "Percentage reduction applied to the player's maximum health while Grimoire is equipped. 10 = -10%."
            );

            CE_GrimoireIIIExtraMaxSummons = config(
                "Grimoire Summoning III",
                "Extra Summons",
                3,
                "Extra maximum summons granted while Grimoire is equipped."
            );

            CE_GrimoireIIISummonHealthCostBonusPercent = config(
                "Grimoire Summoning III",
                "Summon Health Cost",
                15f,
                "Extra percentage added to the summon health cost multiplier while Grimoire is equipped. 10 = +10%."
            );

            CE_GrimoireIIIPlayerMaxHealthPenaltyPercent = config(
                "Grimoire Summoning III",
                "Player Health Penalty",
                15f,
                "Percentage reduction applied to the player's maximum health while Grimoire is equipped. 10 = -10%."
            );

            // A SummonDef is built and added to the registry for each spec, in the order
            // SummonSpec.All yields them.
            foreach (SummonSpec spec in SummonSpec.All)
                SummonerRegistry.Add(BindSummon(spec));
        }

        /// <summary>
        /// All seven entries take their defaults from the spec and are keyed under spec.Section, so
        /// a value saved in the file under that section overrides the spec default.
        /// </summary>
        private SummonerRegistry.SummonDef BindSummon(SummonSpec spec)
        {
            return new SummonerRegistry.SummonDef
            {
                Spec = spec,

                LifetimeCE = config(
                    spec.Section,
                    "Life Time",
                    spec.Lifetime,
                    "Lifetime of a summon in seconds."
                ),

                LifetimeUpgradeTotemCE = config(
                    spec.Section,
                    "Extra Life Time",
                    spec.ExtraLifetime,
                    "Extra lifetime in seconds gained per totem level."
                ),

                BaseHpCE = config(
                    spec.Section,
                    "Summon Health",
                    spec.BaseHp,
                    "Total summon health."
                ),

                HpPercentPerStarCE = config(
                    spec.Section,
                    "Summon Health Level",
                    spec.HpPercentPerStar,
                    "Extra summon health percentage per star."
                ),

                ProgressionCE = config(
                    spec.Section,
                    "Summon Progression",
                    spec.Progression,
                    SummonProgressionDescription
                ),

                SpawnHealthPercentCE = config(
                    spec.Section,
                    "Health Cost",
                    spec.HealthCost,
                    "Percentage of the player's health used to summon."
                ),

                SpawnEitrCE = config(
                    spec.Section,
                    "Eitr Cost",
                    spec.EitrCost,
                    "Absolute eitr used to summon."
                )
            };
        }

        /// <summary>
        /// MinimumRequiredVersion equals CurrentVersion, so a peer must run this exact plugin
        /// version. ModRequired makes the mod mandatory for connecting peers.
        /// </summary>
        public void SetupServerSyncAndWatcher()
        {
            ConfigSync = new ConfigSync(Info.Metadata.GUID)
            {
                DisplayName = Info.Metadata.Name,
                CurrentVersion = Info.Metadata.Version.ToString(),
                MinimumRequiredVersion = Info.Metadata.Version.ToString(),
                ModRequired = true
            };

            // Bound with Config.Bind directly, not through config, so it gets no sync suffix. It
            // is registered as the locking entry instead of a normal synced entry. Browsable =
            // false is read by configuration manager UIs to hide it.
            _serverConfigLocked = Config.Bind(
                "01 - General",
                "Lock Configuration",
                true,
                new ConfigDescription(
                    "If true, the server locks synchronized configs.",
                    null,
                    new ConfigurationManagerAttributes { Browsable = false }
                )
            );

            ConfigSync.AddLockingConfigEntry(_serverConfigLocked);
        }

        /// <summary>
        /// The entry is bound before ConfigSync is checked, so it is still written to the file even
        /// when the method then throws. Example: "Total summon health." is stored as "Total summon
        /// health. [Synced with Server]". Acceptable values and tags are carried over unchanged.
        /// </summary>
        internal ConfigEntry<T> config<T>(
            string group,
            string name,
            T value,
            ConfigDescription description,
            bool synchronizedSetting = true)
        {
            ConfigDescription extendedDescription = new(
                description.Description + (synchronizedSetting ? " [Synced with Server]" : " [Not Synced with Server]"),
                description.AcceptableValues,
                description.Tags);

            ConfigEntry<T> configEntry = Config.Bind(group, name, value, extendedDescription);

            ConfigSync configSyncInstance = ConfigSync ?? throw new System.InvalidOperationException("ServerSync has not been initialized.");
            // With synchronizedSetting false the entry is still registered, but keeps its local
            // value.
            configSyncInstance.AddConfigEntry(configEntry).SynchronizedConfig = synchronizedSetting;

            return configEntry;
        }

        internal ConfigEntry<T> config<T>(
            string group,
            string name,
            T value,
            string description,
            bool synchronizedSetting = true)
        {
            return config(group, name, value, new ConfigDescription(description), synchronizedSetting);
        }
        /// <summary>
        /// Watches only the config file's own name in its directory. Any earlier watcher is
        /// disposed first, so calling this again replaces it. The SynchronizingObject routes events
        /// through BepInEx's ThreadingHelper, so the handler that starts a coroutine does not run
        /// on a thread-pool thread.
        /// </summary>
        private void SetupConfigWatcher()
        {
            try
            {
                _watcherReady = false;
                _configWatcher?.Dispose();

                _configWatcher = new FileSystemWatcher(
                    Path.GetDirectoryName(Config.ConfigFilePath)!,
                    Path.GetFileName(Config.ConfigFilePath))
                {
                    IncludeSubdirectories = false,
                    NotifyFilter = NotifyFilters.FileName | NotifyFilters.Size | NotifyFilters.LastWrite,
                    SynchronizingObject = ThreadingHelper.SynchronizingObject
                };

                _configWatcher.Changed += OnConfigFileChanged;
                _configWatcher.Created += OnConfigFileChanged;
                // Saves that rename a temporary file onto the config name also lead to a reload.
                _configWatcher.Renamed += (sender, args) => OnConfigFileChanged(sender, args);
                _configWatcher.Error += (_, args) =>
                    Logger.LogWarning($"Configuration watcher failed: {args.GetException()}");

                // The flag is set before events are enabled, so the first event is not dropped by
                // the guard in OnConfigFileChanged.
                _watcherReady = true;
                _configWatcher.EnableRaisingEvents = true;
            }
            catch (System.Exception exception)
            {
                // On any setup failure no watcher remains and automatic reload stays off. The
                // plugin keeps running with the values it already loaded.
                _watcherReady = false;
                _configWatcher?.Dispose();
                _configWatcher = null;
                Logger.LogWarning($"Automatic configuration reload is unavailable: {exception}");
            }
        }

        /// <summary>
        /// Every event moves the timestamp forward, but only the first starts a coroutine. Example:
        /// three writes 0.2 s apart start one reload, and it fires 0.75 s after the last write.
        /// </summary>
        private void OnConfigFileChanged(object sender, FileSystemEventArgs args)
        {
            if (!_watcherReady)
                return;

            _lastCfgWrite = System.Diagnostics.Stopwatch.GetTimestamp();
            if (_reloadScheduled)
                return;

            _reloadScheduled = true;
            StartCoroutine(ReloadConfigAfterQuietPeriod());
        }

        private System.Collections.IEnumerator ReloadConfigAfterQuietPeriod()
        {
            try
            {
                for (int attempt = 0; attempt < 3 && _watcherReady; attempt++)
                {
                    // Elapsed seconds equal the tick difference divided by Stopwatch.Frequency.
                    // The loop yields one frame at a time until 0.75 s pass with no new write.
                    while (_watcherReady && (double)(System.Diagnostics.Stopwatch.GetTimestamp() - _lastCfgWrite) / System.Diagnostics.Stopwatch.Frequency < 0.75)
                    {
                        yield return null;
                    }

                    if (!_watcherReady)
                        yield break;
                    // A client connected to a remote server skips the reload. With no ZNet
                    // instance, such as at the main menu, the reload goes ahead.
                    if (ZNet.instance != null && !ZNet.instance.IsServer())
                        yield break;

                    // SaveOnConfigSet is turned off so values applied by Reload are not written
                    // back to the file, which would raise another watcher event. The finally block
                    // restores it even when Reload throws.
                    bool saveOnSet = Config.SaveOnConfigSet;
                    bool retry = false;
                    try
                    {
                        Config.SaveOnConfigSet = false;
                        Config.Reload();
                        Logger.LogInfo("Configuration reloaded.");
                    }
                    catch (System.IO.IOException error)
                    {
                        // An IOException usually means the writer still holds the file, so it is
                        // retried. The warning is logged only on attempt 2, the last of attempts 0
                        // to 2.
                        retry = true;
                        if (attempt == 2)
                            Logger.LogWarning($"Configuration could not be read after 3 attempts: {error}");
                    }
                    catch (System.Exception error)
                    {
                        // Any other exception is logged once, with no retry.
                        Logger.LogError($"Configuration reload failed: {error}");
                    }
                    finally
                    {
                        Config.SaveOnConfigSet = saveOnSet;
                    }

                    if (!retry)
                        yield break;

                    // Resetting the timestamp makes the next attempt wait a full 0.75 s again.
                    _lastCfgWrite = System.Diagnostics.Stopwatch.GetTimestamp();
                }
            }
            finally
            {
                // This runs on every exit path, including yield break, so a later file event can
                // schedule a new reload.
                _reloadScheduled = false;
            }
        }

        /// <summary>
        /// Tag object that configuration manager UIs read by type name. Only Browsable is declared
        /// here.
        /// </summary>
        private class ConfigurationManagerAttributes
        {
            public bool? Browsable = false;
        }
    }
}
