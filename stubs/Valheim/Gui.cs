// Stand-in for Valheim's language and screens: Localization, Hud, MessageHud, EnemyHud, the main menu
// (FejdStartup with its character preview), AudioMan, Game and PlayerProfile. Screens print what they show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class Localization
{
    private static Localization s_instance;
    private static readonly Regex s_token = new(@"\$([A-Za-z0-9_]+)");
    private readonly Dictionary<string, string> m_translations = new();
    private string m_language = string.Empty;

    public static Localization instance => s_instance ??= new Localization();
    public static bool IsSetUp => s_instance != null && s_instance.m_language.Length > 0;

    private static readonly Dictionary<string, string> s_english = new()
    {
        ["KEY_Use"] = "E",
        ["item_healthuse"] = "Health use",
        ["item_eitruse"] = "Eitr use",
        ["item_quality"] = "Quality",
        ["item_weight"] = "Weight",
        ["item_equipeffect"] = "Effect",
        ["hud_maxsummonsreached"] = "Maximum number of summons reached",
        ["hud_tame"] = "Tame",
        ["hud_follow"] = "Follow",
        ["hud_tamefollow"] = "follows you",
        ["hud_tamestay"] = "stays",
        ["msg_noeitr"] = "Not enough eitr",
        ["msg_noteleport"] = "You can't teleport carrying that",
        ["msg_youdied"] = "You died",
        ["msg_missingrequirement"] = "Missing requirements",
        ["msg_missingstation"] = "Requires a crafting station",
        ["piece_workbench"] = "Workbench",
        ["piece_cauldron"] = "Cauldron"
    };

    /// <summary>
    /// The language name is stored, but the built-in English words are always loaded; Valheim loads
    /// the translations for the chosen language.
    /// </summary>
    public void SetupLanguage(string language)
    {
        m_language = language;
        m_translations.Clear();
        foreach (KeyValuePair<string, string> word in s_english) m_translations[word.Key] = word.Value;
    }

    public string GetSelectedLanguage() => m_language;

    public void AddWord(string key, string value) => m_translations[key] = value;

    public string Localize(string text)
    {
        if (string.IsNullOrEmpty(text)) return text ?? string.Empty;
        for (int pass = 0; pass < 3 && text.Contains('$'); pass++)
            text = s_token.Replace(text, m => m_translations.TryGetValue(m.Groups[1].Value, out string word) ? word : m.Value);
        return text;
    }
}

public class Hud : MonoBehaviour
{
    public static Hud instance;

    private void Awake() => instance = this;

    private void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    public void DamageFlash() => Output.Write("hud: damage flash");
    public void FlashHealthBar() => Output.Write("hud: health bar flash");
    public void EitrBarEmptyFlash() => Output.Write("hud: eitr bar flash");

    /// <summary>The status effect icons as the Hud shows them: name, icon, icon text, tooltip.</summary>
    public List<string> GetStatusEffectLines(Player player)
    {
        var lines = new List<string>();
        foreach (StatusEffect effect in player.m_seman.GetStatusEffects())
        {
            Localization l = Localization.instance;
            string iconText = effect.GetIconText();
            lines.Add($"{l.Localize(effect.m_name)} [icon {(effect.m_icon ? effect.m_icon.name : "none")}" +
                      $"{(iconText.Length > 0 ? ", text " + iconText : string.Empty)}] - {l.Localize(effect.GetTooltipString())}");
        }

        return lines;
    }
}

public class MessageHud : MonoBehaviour
{
    public static MessageHud instance;

    public enum MessageType
    {
        TopLeft = 1,
        Center = 2
    }

    private void Awake() => instance = this;

    private void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    /// <summary>
    /// The amount and icon are ignored in this stub; Valheim's MessageHud shows them beside the
    /// message.
    /// </summary>
    public void ShowMessage(MessageType type, string text, int amount = 0, Sprite icon = null)
    {
        Output.Write($"{Session.Screen}message: {Localization.instance.Localize(text)}");
    }
}

public class EnemyHud : MonoBehaviour
{
    public static EnemyHud instance;
    public float m_maxShowDistance = 30f;
    public Sprite m_alertedSprite;
    public Sprite m_awareSprite;
    public Dictionary<Character, HudData> m_huds = new();

    public class HudData
    {
        public Character m_character;
        public BaseAI m_ai;
        public GameObject m_gui;
        public RectTransform m_alerted;
        public RectTransform m_aware;
    }

    private void Awake()
    {
        instance = this;
        m_alertedSprite = new Sprite { name = "hud_alerted" };
        m_awareSprite = new Sprite { name = "hud_aware" };
    }

    private void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    private void LateUpdate() => UpdateHuds(Player.m_localPlayer, Time.deltaTime);

    /// <summary>
    /// Only the alerted and aware marks are built; Valheim's EnemyHud also shows each creature's
    /// name, health bar and level.
    /// </summary>
    public void UpdateHuds(Player player, float dt)
    {
        foreach (Character c in m_huds.Keys.ToList())
        {
            if (c && !c.IsDead() && player && Vector3.Distance(c.transform.position, player.transform.position) <= m_maxShowDistance) continue;
            Object.Destroy(m_huds[c].m_gui);
            m_huds.Remove(c);
        }

        if (!player) return;
        foreach (Character c in Character.GetAllCharacters())
        {
            if (c is Player || c.IsDead() || m_huds.ContainsKey(c) ||
                Vector3.Distance(c.transform.position, player.transform.position) > m_maxShowDistance) continue;
            var gui = new GameObject("EnemyHud " + c.GetHoverName());
            gui.transform.SetParent(transform);
            m_huds[c] = new HudData
            {
                m_character = c, m_ai = c.GetComponent<BaseAI>(), m_gui = gui,
                m_alerted = MakeMark(gui, "Alerted", m_alertedSprite), m_aware = MakeMark(gui, "Aware", m_awareSprite)
            };
        }

        foreach (HudData hud in m_huds.Values)
        {
            bool alerted = hud.m_ai && hud.m_ai.IsAlerted();
            hud.m_alerted.gameObject.SetActive(alerted);
            hud.m_aware.gameObject.SetActive(!alerted && hud.m_ai && hud.m_ai.HaveTarget());
        }
    }

    private static RectTransform MakeMark(GameObject gui, string name, Sprite sprite)
    {
        var mark = new GameObject(name, typeof(RectTransform), typeof(Image));
        mark.transform.SetParent(gui.transform);
        mark.GetComponent<Image>().sprite = sprite;
        return (RectTransform)mark.transform;
    }

    /// <summary>Each shown hud: the creature, and the marks that are visible with their sprites.</summary>
    public List<string> Describe()
    {
        string Mark(RectTransform rect) =>
            rect.gameObject.activeSelf ? $"{rect.name} ({rect.GetComponent<Image>().sprite?.name})" : null;

        return m_huds.Values.Select(h =>
        {
            string marks = string.Join(", ", new[] { Mark(h.m_alerted), Mark(h.m_aware) }.Where(m => m != null));
            return $"{h.m_character.GetHoverName()}: {(marks.Length > 0 ? marks : "no mark")}";
        }).ToList();
    }
}

/// <summary>The main menu: the selected character's preview, wearing what the profile has equipped.</summary>
public class FejdStartup : MonoBehaviour
{
    public static FejdStartup instance;
    public GameObject m_playerPrefab;
    public GameObject m_playerInstance;
    public PlayerProfile m_profile;
    private bool m_describe;

    private void Awake()
    {
        instance = this;
        if (!Localization.IsSetUp) Localization.instance.SetupLanguage("English");
        var ground = new GameObject("MenuGround", typeof(BoxCollider));
        ground.transform.SetParent(transform);
        ground.GetComponent<BoxCollider>().center = new Vector3(0f, -0.5f, 0f);
        ground.GetComponent<BoxCollider>().size = new Vector3(40f, 1f, 40f);
        var podium = new GameObject("MenuPodium", typeof(BoxCollider));
        podium.transform.SetParent(transform);
        podium.GetComponent<BoxCollider>().center = new Vector3(0f, 0.25f, 0f);
        podium.GetComponent<BoxCollider>().size = new Vector3(1f, 0.5f, 1f);
    }

    private void Start()
    {
        Output.Write("Main menu");
        SetupCharacterPreview(m_profile);
    }

    private void Update()
    {
        if (!m_describe) return;
        m_describe = false;
        foreach (string line in DescribePreview()) Output.Write(line);
    }

    private void OnDestroy()
    {
        ClearCharacterPreview();
        if (instance == this) instance = null;
    }

    public void SetupCharacterPreview(PlayerProfile profile)
    {
        ClearCharacterPreview();
        ZNetView.m_forceDisableInit = true;
        m_playerInstance = Object.Instantiate(m_playerPrefab, new Vector3(0f, 0.5f, 0f), Quaternion.identity);
        ZNetView.m_forceDisableInit = false;
        var player = m_playerInstance.GetComponent<Player>();
        if (profile != null)
        {
            player.SetPlayerID(profile.GetPlayerID(), profile.GetName());
            profile.LoadPlayerData(player);
        }

        m_describe = true;
    }

    public void ClearCharacterPreview()
    {
        if (m_playerInstance) Object.Destroy(m_playerInstance);
        m_playerInstance = null;
    }

    /// <summary>What the menu shows: the character, what it holds, and what stands beside it.</summary>
    public List<string> DescribePreview()
    {
        var lines = new List<string>();
        if (!m_playerInstance) return lines;
        var player = m_playerInstance.GetComponent<Player>();
        string held = string.Join(", ", new[] { player.m_rightItem, player.m_leftItem }.Where(i => i != null)
            .Select(i => Localization.instance.Localize(i.m_shared.m_name)));
        lines.Add($"menu: character {player.GetPlayerName()}{(held.Length > 0 ? " holding " + held : string.Empty)}");
        foreach (GameObject go in Engine.SceneObjects())
            if (go.transform.parent == null && go != m_playerInstance && go != gameObject &&
                Vector3.Distance(go.transform.position, m_playerInstance.transform.position) < 6f && go.GetComponent<Animator>())
                lines.Add($"menu: beside the character: {go.name} at {go.transform.position}");
        return lines;
    }
}

public class AudioMan : MonoBehaviour
{
    public static AudioMan instance;
    public AudioMixer m_masterMixer;

    private void Awake()
    {
        if (instance && instance != this)
        {
            Object.Destroy(gameObject);
            return;
        }

        instance = this;
        if (!m_masterMixer) m_masterMixer = AudioMixer.Create("MasterMixer", "Master", "SFX", "Music", "GUI", "Ambient");
        Object.DontDestroyOnLoad(gameObject);
    }

    private void OnDestroy()
    {
        if (instance == this) instance = null;
    }
}

public class Game : MonoBehaviour
{
    public static Game instance;
    public GameObject m_playerPrefab;
    public PlayerProfile m_playerProfile;

    private void Awake() => instance = this;

    private void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    public PlayerProfile GetPlayerProfile() => m_playerProfile;

    public void IncrementPlayerStat(PlayerStatType stat, float amount = 1f)
    {
        m_playerProfile.m_playerStats.TryGetValue(stat, out float value);
        m_playerProfile.m_playerStats[stat] = value + amount;
    }

    public Player SpawnPlayer(Vector3 position)
    {
        Player player = Object.Instantiate(m_playerPrefab, position, Quaternion.identity).GetComponent<Player>();
        player.SetLocalPlayer();
        m_playerProfile.LoadPlayerData(player);
        player.SetPlayerID(m_playerProfile.m_playerID, m_playerProfile.m_playerName);
        Output.Write($"{m_playerProfile.m_playerName} entered the world at {position}");
        return player;
    }

    public void RequestRespawn(float delay) => Invoke(nameof(Respawn), delay);

    private void Respawn()
    {
        Player dead = Session.Host.Player;
        if (dead)
        {
            m_playerProfile.SavePlayerData(dead);
            ZNetScene.instance.Destroy(dead.gameObject);
        }

        m_playerProfile.m_position = Vector3.zero;
        SpawnPlayer(Vector3.zero);
    }
}

/// <summary>The character: name, id, position, skills, inventory and what it wears, kept in the game folder.</summary>
public class PlayerProfile
{
    public string m_playerName = "Viking";
    public long m_playerID;
    public Vector3 m_position;
    public readonly Dictionary<PlayerStatType, float> m_playerStats = new();
    private readonly List<string> m_items = new();
    private readonly Dictionary<Skills.SkillType, float> m_skills = new();
    private readonly string m_path;

    public PlayerProfile(string folder, string name)
    {
        m_playerName = name;
        // The profile is a tab-separated text file here, unlike Valheim, which stores characters
        // as binary .fch files.
        m_path = Path.Combine(folder, "characters", name + ".txt");
        m_playerID = new System.Random().NextInt64(1, long.MaxValue);
        if (!File.Exists(m_path)) return;
        foreach (string line in File.ReadAllLines(m_path))
        {
            string[] f = line.Split('\t');
            switch (f[0])
            {
                case "id": m_playerID = long.Parse(f[1], CultureInfo.InvariantCulture); break;
                case "pos": m_position = new Vector3(P(f[1]), P(f[2]), P(f[3])); break;
                case "skill": m_skills[Enum.Parse<Skills.SkillType>(f[1])] = P(f[2]); break;
                case "item": m_items.Add(line); break;
            }
        }
    }

    private static float P(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    public string GetName() => m_playerName;
    public long GetPlayerID() => m_playerID;

    public void SavePlayerData(Player player)
    {
        m_position = player.transform.position;
        m_skills.Clear();
        foreach (KeyValuePair<Skills.SkillType, float> skill in player.m_skills.GetLevels()) m_skills[skill.Key] = skill.Value;
        m_items.Clear();
        foreach (ItemDrop.ItemData item in player.GetInventory().GetAllItems())
            if (item.m_dropPrefab)
                m_items.Add($"item\t{item.m_dropPrefab.name}\t{item.m_stack}\t{item.m_quality}\t{item.m_equipped}");
    }

    public void LoadPlayerData(Player player)
    {
        foreach (KeyValuePair<Skills.SkillType, float> skill in m_skills) player.m_skills.SetSkillLevel(skill.Key, skill.Value);
        var equipped = new List<ItemDrop.ItemData>();
        foreach (string line in m_items)
        {
            string[] f = line.Split('\t');
            GameObject prefab = ObjectDB.instance ? ObjectDB.instance.GetItemPrefab(f[1]) : null;
            if (!prefab) continue;
            ItemDrop.ItemData item = player.GetInventory().AddItem(prefab, int.Parse(f[2]), int.Parse(f[3]));
            if (bool.Parse(f[4])) equipped.Add(item);
        }

        foreach (ItemDrop.ItemData item in equipped) player.EquipItem(item, false);
    }

    public void Save()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(m_path)!);
        var lines = new List<string> { "id\t" + m_playerID.ToString(CultureInfo.InvariantCulture) };
        lines.Add(string.Format(CultureInfo.InvariantCulture, "pos\t{0}\t{1}\t{2}", m_position.x, m_position.y, m_position.z));
        lines.AddRange(m_skills.Select(s => string.Format(CultureInfo.InvariantCulture, "skill\t{0}\t{1}", s.Key, s.Value)));
        lines.AddRange(m_items);
        File.WriteAllLines(m_path, lines);
    }
}
