// Stand-in for BepInEx.Configuration: a config file of sections and keys with descriptions, bound entries
// that raise SettingChanged, Save writing the .cfg and Reload reading it back into the bound entries.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace BepInEx.Configuration
{
    public sealed class ConfigDefinition : IEquatable<ConfigDefinition>
    {
        public ConfigDefinition(string section, string key)
        {
            Section = section;
            Key = key;
        }

        public string Section { get; }
        public string Key { get; }
        public bool Equals(ConfigDefinition other) => other != null && Section == other.Section && Key == other.Key;
        public override bool Equals(object obj) => Equals(obj as ConfigDefinition);
        public override int GetHashCode() => HashCode.Combine(Section, Key);
    }

    public abstract class AcceptableValueBase
    {
    }

    public class ConfigDescription
    {
        public ConfigDescription(string description, AcceptableValueBase acceptableValues = null, params object[] tags)
        {
            Description = description ?? string.Empty;
            AcceptableValues = acceptableValues;
            Tags = tags ?? Array.Empty<object>();
        }

        public string Description { get; }
        public AcceptableValueBase AcceptableValues { get; }
        public object[] Tags { get; }
    }

    public sealed class SettingChangedEventArgs : EventArgs
    {
        public SettingChangedEventArgs(ConfigEntryBase changedSetting) => ChangedSetting = changedSetting;
        public ConfigEntryBase ChangedSetting { get; }
    }

    public abstract class ConfigEntryBase
    {
        protected ConfigEntryBase(ConfigFile configFile, ConfigDefinition definition, Type settingType, object defaultValue,
            ConfigDescription description)
        {
            ConfigFile = configFile;
            Definition = definition;
            SettingType = settingType;
            DefaultValue = defaultValue;
            Description = description ?? new ConfigDescription(string.Empty);
        }

        public ConfigFile ConfigFile { get; }
        public ConfigDefinition Definition { get; }
        public ConfigDescription Description { get; }
        public Type SettingType { get; }
        public object DefaultValue { get; }
        public abstract object BoxedValue { get; set; }

        public string GetSerializedValue() => Serialize(BoxedValue);

        /// <summary>
        /// Text that does not parse throws from Convert.ChangeType or Enum.Parse, so a bad value in
        /// the file stops Reload or Bind. BepInEx instead logs a warning and keeps the current
        /// value.
        /// </summary>
        public void SetSerializedValue(string value) => BoxedValue = Deserialize(value.Trim(), SettingType);

        internal static string Serialize(object value) => value switch
        {
            bool b => b ? "true" : "false",
            IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
            _ => value?.ToString() ?? string.Empty
        };

        private static object Deserialize(string value, Type type) =>
            type == typeof(string) ? value : type.IsEnum ? Enum.Parse(type, value, true) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    public sealed class ConfigEntry<T> : ConfigEntryBase
    {
        private T m_value;

        internal ConfigEntry(ConfigFile configFile, ConfigDefinition definition, T defaultValue, ConfigDescription description)
            : base(configFile, definition, typeof(T), defaultValue, description)
        {
            m_value = defaultValue;
        }

        public event EventHandler SettingChanged;

        public T Value
        {
            get => m_value;
            set
            {
                // A set value is stored as given, because AcceptableValues is never consulted.
                // BepInEx clamps the value to the entry's acceptable values before this
                // comparison.
                if (Equals(m_value, value)) return;
                m_value = value;
                SettingChanged?.Invoke(this, new SettingChangedEventArgs(this));
                ConfigFile.OnSettingChanged(this);
            }
        }

        public override object BoxedValue
        {
            get => Value;
            set => Value = (T)value;
        }
    }

    public class ConfigFile
    {
        private readonly Dictionary<ConfigDefinition, ConfigEntryBase> m_entries = new();
        private readonly Dictionary<ConfigDefinition, string> m_orphans = new();
        private readonly BepInPlugin m_owner;

        public ConfigFile(string configPath, bool saveOnInit, BepInPlugin ownerMetadata = null)
        {
            ConfigFilePath = configPath;
            m_owner = ownerMetadata;
            if (File.Exists(configPath)) Reload();
            else if (saveOnInit) Save();
        }

        public string ConfigFilePath { get; }
        public bool SaveOnConfigSet { get; set; } = true;
        public event EventHandler<SettingChangedEventArgs> SettingChanged;

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription = null)
        {
            var definition = new ConfigDefinition(section, key);
            if (m_entries.TryGetValue(definition, out ConfigEntryBase existing)) return (ConfigEntry<T>)existing;
            var entry = new ConfigEntry<T>(this, definition, defaultValue, configDescription);
            m_entries[definition] = entry;
            if (m_orphans.Remove(definition, out string saved)) entry.SetSerializedValue(saved);
            if (SaveOnConfigSet) Save();
            return entry;
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description) =>
            Bind(section, key, defaultValue, new ConfigDescription(description));

        internal void OnSettingChanged(ConfigEntryBase entry)
        {
            SettingChanged?.Invoke(this, new SettingChangedEventArgs(entry));
            if (SaveOnConfigSet) Save();
        }

        public void Reload()
        {
            string section = string.Empty;
            foreach (string raw in File.ReadAllLines(ConfigFilePath))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]")) section = line.Substring(1, line.Length - 2);
                else if (line.Length > 0 && !line.StartsWith("#") && line.Contains('='))
                {
                    int eq = line.IndexOf('=');
                    var definition = new ConfigDefinition(section, line.Substring(0, eq).Trim());
                    string value = line.Substring(eq + 1).Trim();
                    if (m_entries.TryGetValue(definition, out ConfigEntryBase entry)) entry.SetSerializedValue(value);
                    else m_orphans[definition] = value;
                }
            }

        }

        public void Save()
        {
            var sb = new StringBuilder();
            if (m_owner != null)
                sb.Append($"## Settings file was created by plugin {m_owner.Name} v{m_owner.Version}\n## Plugin GUID: {m_owner.GUID}\n");
            foreach (IGrouping<string, ConfigEntryBase> section in m_entries.Values.OrderBy(e => e.Definition.Section, StringComparer.Ordinal)
                         .GroupBy(e => e.Definition.Section))
            {
                sb.Append($"\n[{section.Key}]\n");
                foreach (ConfigEntryBase entry in section)
                {
                    sb.Append('\n');
                    foreach (string line in entry.Description.Description.Split('\n')) sb.Append("## ").Append(line).Append('\n');
                    sb.Append($"# Setting type: {entry.SettingType.Name}\n");
                    sb.Append($"# Default value: {ConfigEntryBase.Serialize(entry.DefaultValue)}\n");
                    sb.Append($"{entry.Definition.Key} = {entry.GetSerializedValue()}\n");
                }
            }

            foreach (KeyValuePair<ConfigDefinition, string> orphan in m_orphans)
                sb.Append($"\n[{orphan.Key.Section}]\n{orphan.Key.Key} = {orphan.Value}\n");
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFilePath)!);
            File.WriteAllText(ConfigFilePath, sb.ToString());
        }
    }
}
