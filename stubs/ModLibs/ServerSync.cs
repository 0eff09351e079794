// Stand-in for ServerSync: a ConfigSync per mod records its synced config entries and its locking entry.
using System.Collections.Generic;
using BepInEx.Configuration;

namespace ServerSync
{
    public abstract class OwnConfigEntryBase
    {
        public bool SynchronizedConfig = true;
        public abstract ConfigEntryBase BaseConfig { get; }
    }

    public class SyncedConfigEntry<T> : OwnConfigEntryBase
    {
        public readonly ConfigEntry<T> SourceConfig;

        public SyncedConfigEntry(ConfigEntry<T> sourceConfig) => SourceConfig = sourceConfig;

        public override ConfigEntryBase BaseConfig => SourceConfig;
    }

    /// <summary>
    /// Nothing is sent or received: entries are only kept in Entries and no server ever overrides
    /// their values, unlike ServerSync.
    /// </summary>
    public class ConfigSync
    {
        public static readonly HashSet<ConfigSync> configSyncs = new();
        public readonly string Name;
        public string DisplayName;
        public string CurrentVersion;
        public string MinimumRequiredVersion;
        public bool ModRequired;
        public readonly List<OwnConfigEntryBase> Entries = new();
        public OwnConfigEntryBase LockingEntry { get; private set; }

        public ConfigSync(string name)
        {
            Name = name;
            configSyncs.Add(this);
        }

        public SyncedConfigEntry<T> AddConfigEntry<T>(ConfigEntry<T> configEntry)
        {
            var entry = new SyncedConfigEntry<T>(configEntry);
            Entries.Add(entry);
            return entry;
        }

        public OwnConfigEntryBase AddLockingConfigEntry<T>(ConfigEntry<T> lockingConfig)
        {
            LockingEntry = new SyncedConfigEntry<T>(lockingConfig);
            return LockingEntry;
        }
    }
}
