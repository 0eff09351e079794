// Stand-in for LocalizationManager: when the game sets up its language, reads the mod's embedded
// translations/<Language>.yml into the game's Localization, then raises OnLocalizationComplete; placeholders
// fill {name} in a text from a config entry and follow its changes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using BepInEx.Configuration;
using HarmonyLib;

namespace LocalizationManager
{
    public static class Localizer
    {
        private static readonly List<Assembly> s_owners = new();
        private static readonly Dictionary<string, string> s_texts = new();
        private static readonly Dictionary<string, Dictionary<string, Func<string>>> s_placeholders = new();
        private static Harmony s_harmony;

        public static event Action OnLocalizationComplete;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Load()
        {
            Assembly owner = Assembly.GetCallingAssembly();
            if (!s_owners.Contains(owner)) s_owners.Add(owner);
            if (s_harmony == null)
            {
                s_harmony = new Harmony("org.bepinex.helpers.LocalizationManager");
                s_harmony.Patch(AccessTools.DeclaredMethod(typeof(Localization), nameof(Localization.SetupLanguage)),
                    postfix: new HarmonyMethod(typeof(Localizer), nameof(LoadLocalization)));
            }

            if (Localization.IsSetUp) LoadLocalization(Localization.instance);
        }

        private static void LoadLocalization(Localization __instance)
        {
            string language = __instance.GetSelectedLanguage();
            foreach (Assembly owner in s_owners)
                foreach (string lang in new[] { "English", language }.Distinct())
                {
                    string resource = owner.GetManifestResourceNames().FirstOrDefault(r => r.EndsWith(".translations." + lang + ".yml"));
                    if (resource == null) continue;
                    using var reader = new StreamReader(owner.GetManifestResourceStream(resource)!);
                    while (reader.ReadLine() is { } line)
                    {
                        // Each line is read as one flat key: value pair, with surrounding quotes
                        // stripped. Multi-line or escaped YAML values are not handled, unlike
                        // LocalizationManager, which parses the file with a YAML deserializer.
                        int colon = line.IndexOf(':');
                        if (colon <= 0 || line.TrimStart().StartsWith("#")) continue;
                        s_texts[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim().Trim('"');
                    }
                }

            foreach (string key in s_texts.Keys) UpdateText(key);
            OnLocalizationComplete?.Invoke();
        }

        public static void AddPlaceholder<T>(string key, string placeholder, ConfigEntry<T> config, Func<T, string> convertConfigValue = null)
        {
            convertConfigValue ??= value => value.ToString();
            if (!s_placeholders.TryGetValue(key, out Dictionary<string, Func<string>> values)) s_placeholders[key] = values = new();
            values[placeholder] = () => convertConfigValue(config.Value);
            config.SettingChanged += (_, _) => UpdateText(key);
            UpdateText(key);
        }

        private static void UpdateText(string key)
        {
            if (!s_texts.TryGetValue(key, out string text)) return;
            if (s_placeholders.TryGetValue(key, out Dictionary<string, Func<string>> values))
                foreach (KeyValuePair<string, Func<string>> value in values)
                    text = text.Replace("{" + value.Key + "}", value.Value());
            Localization.instance.AddWord(key, text);
        }
    }
}
