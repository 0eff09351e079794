// Stand-in for the game's start-up and world life cycle (what Valheim's scenes do), and for the network
// sessions of one process: the host (the server, with the local player) and simulated peers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>One network session: the host's (server) or a simulated peer's, with its player and platform id.</summary>
public sealed class Session
{
    private static readonly List<Session> s_peers = new();
    public static Session Host = new() { Id = NewId(), IsServer = true, Name = "Viking", UserId = new PlatformUserID("Steam", "1000") };
    public static Session Current = Host;
    public long Id;
    public bool IsServer;
    public string Name;
    public PlatformUserID UserId;
    public Player Player;

    /// <summary>Marks what a peer's screen shows, in the one console.</summary>
    public static string Screen => Current == Host ? string.Empty : "[" + Current.Name + "] ";

    public static long NewId() => new System.Random().NextInt64(1, long.MaxValue);

    public static IEnumerable<Session> All() => new[] { Host }.Concat(s_peers);
    public static Session ById(long id) => All().FirstOrDefault(s => s.Id == id);
    public static Session ByName(string name) => s_peers.FirstOrDefault(s => s.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
    public static void AddPeer(Session session) => s_peers.Add(session);
    public static void Remove(Session session) => s_peers.Remove(session);

    public static IDisposable Enter(Session session)
    {
        if (session == null) return null;
        Session previous = Current;
        Current = session;
        Player.m_localPlayer = session.Player;
        return new Scope(previous);
    }

    private sealed class Scope : IDisposable
    {
        private readonly Session m_previous;
        public Scope(Session previous) => m_previous = previous;

        public void Dispose()
        {
            Current = m_previous;
            Player.m_localPlayer = m_previous.Player;
        }
    }
}

/// <summary>Boots the game stand-in, runs the main menu and the world, saves and loads it, and drives the frames.</summary>
public static class GameHost
{
    public const int WorldVersion = 1;
    public static string GameFolder;
    public static PlayerProfile Profile;
    public static readonly List<GameObject> Prefabs = new();
    private static GameObject s_menu;
    private static GameObject s_world;

    public static bool InWorld => s_world;
    private static string WorldPath => Path.Combine(GameFolder, "worlds", "world.db");

    public static void Boot(string gameFolder, bool headless)
    {
        GameFolder = gameFolder;
        // Unity's Application.isBatchMode has only a getter and comes from the -batchmode
        // command-line flag; this stub lets the host set it directly to switch headless mode.
        Application.isBatchMode = headless;
        Engine.CaptureContext = () => Session.Current;
        Engine.EnterContext = token => Session.Enter((Session)token);
        Engine.ContextOf = go => go.GetComponent<ZNetView>() is { } nview && nview.GetZDO() is { } zdo
            ? Session.ById(zdo.GetOwner()) ?? Session.Host
            : Session.Host;
        AssetBundle.Converters[typeof(EffectList)] = (value, resolve) => new EffectList
        {
            m_effectPrefabs = value.Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(name => new EffectList.EffectData { m_prefab = (GameObject)resolve(name) }).ToArray()
        };
        VanillaPrefabs.Create(Prefabs);
        Profile = new PlayerProfile(gameFolder, "Viking");
    }

    public static void Step(float dt) => Engine.Step(dt);

    /// <summary>Runs the frames of the given game time at a fixed step.</summary>
    public static void Advance(float seconds, float dt = 0.05f)
    {
        for (float t = 0f; t < seconds - 1e-4f; t += dt * Time.timeScale) Step(dt);
    }

    public static void StartMenu()
    {
        if (InWorld) LeaveWorld();
        if (!AudioMan.instance) new GameObject("_AudioMan").AddComponent<AudioMan>();
        s_menu = new GameObject("_Menu");
        s_menu.SetActive(false);
        s_menu.AddComponent<ObjectDB>().m_items = Items();
        var fejd = s_menu.AddComponent<FejdStartup>();
        fejd.m_playerPrefab = Prefab("Player");
        fejd.m_profile = Profile;
        s_menu.SetActive(true);
    }

    public static void EnterWorld()
    {
        if (InWorld) return;
        if (s_menu) Engine.DestroyNow(s_menu);
        Session.Host.Name = Profile.m_playerName;
        Session.Host.IsServer = true;
        s_world = new GameObject("_World");
        s_world.SetActive(false);
        s_world.AddComponent<ZNet>();
        s_world.AddComponent<ZNetScene>().m_prefabs = Prefabs.Where(p => p.GetComponent<ZNetView>()).ToList();
        s_world.AddComponent<ObjectDB>().m_items = Items();
        s_world.AddComponent<ZoneSystem>();
        s_world.AddComponent<Pathfinding>();
        var game = s_world.AddComponent<Game>();
        game.m_playerPrefab = Prefab("Player");
        game.m_playerProfile = Profile;
        s_world.AddComponent<Hud>();
        s_world.AddComponent<MessageHud>();
        s_world.AddComponent<EnemyHud>();
        s_world.SetActive(true);
        LoadWorld();
        Output.Write("World started" + (Application.isBatchMode ? " (headless server)" : string.Empty));
        if (!Application.isBatchMode) game.SpawnPlayer(Profile.m_position);
    }

    private static List<GameObject> Items() => Prefabs.Where(p => p.GetComponent<ItemDrop>()).ToList();

    public static GameObject Prefab(string name) => Prefabs.First(p => p.name == name);

    private static void LoadWorld()
    {
        if (!File.Exists(WorldPath)) return;
        using var reader = new BinaryReader(File.OpenRead(WorldPath));
        int version = reader.ReadInt32();
        ZNet.instance.m_netTime = reader.ReadDouble();
        ZDOMan.instance.ResetBeforeLoad();
        ZDOMan.instance.Load(reader, version);
        ZDOMan.instance.LoadChunks();
    }

    public static void SaveWorld()
    {
        if (!InWorld) return;
        if (Session.Host.Player)
        {
            Profile.SavePlayerData(Session.Host.Player);
            Profile.Save();
        }

        Directory.CreateDirectory(Path.GetDirectoryName(WorldPath)!);
        using var writer = new BinaryWriter(File.Create(WorldPath));
        writer.Write(WorldVersion);
        writer.Write(ZNet.instance.m_netTime);
        ZDOMan.instance.Save(writer);
        Output.Write("World saved");
    }

    public static void LeaveWorld()
    {
        if (!InWorld) return;
        SaveWorld();
        foreach (ZNetPeer peer in ZNet.instance.m_peers.ToList()) ZNet.instance.Disconnect(peer);
        ZDOMan.instance.ShutDown();
        Engine.ClearScene();
        s_world = null;
        Output.Write("Left the world");
    }

    /// <summary>Deletes the saved world and character, so that the next start is a new world.</summary>
    public static void ForgetWorld()
    {
        if (File.Exists(WorldPath)) File.Delete(WorldPath);
        string characters = Path.Combine(GameFolder, "characters");
        if (Directory.Exists(characters)) Directory.Delete(characters, true);
        Profile = new PlayerProfile(GameFolder, Profile.m_playerName);
        if (FejdStartup.instance) FejdStartup.instance.m_profile = Profile;
    }

    public static void Quit()
    {
        LeaveWorld();
        Engine.ClearScene();
    }

    /// <summary>A second player joins from a simulated peer.</summary>
    public static Session Join(string name)
    {
        var session = new Session { Id = Session.NewId(), Name = name, UserId = new PlatformUserID("Steam", (1001 + Session.All().Count()).ToString()) };
        Session.AddPeer(session);
        Player player;
        using (Session.Enter(session))
        {
            Vector3 near = Session.Host.Player ? Session.Host.Player.transform.position : Vector3.zero;
            player = Object.Instantiate(Prefab("Player"), near + new Vector3(3f, 0f, 0f), Quaternion.identity).GetComponent<Player>();
            player.SetLocalPlayer();
            player.SetPlayerID(Session.NewId(), name);
        }

        ZNet.instance.m_peers.Add(new ZNetPeer { m_uid = session.Id, m_characterID = player.m_nview.GetZDO().m_uid, m_playerName = name });
        Output.Write($"{name} joined");
        return session;
    }
}

/// <summary>The game's own prefabs that the world needs: the player, a hostile creature, materials and trophies
/// that the mod's recipes name, the hammer with the vanilla stations, and a utility item.</summary>
internal static class VanillaPrefabs
{
    private static readonly string[] Materials =
    {
        "AskHide", "BarleyFlour", "BlackCore", "BlackMetal", "Blackwood", "Bloodbag", "Blueberries", "BoneFragments", "Bronze",
        "Carapace", "Carrot", "CelestialFeather", "CharredBone", "Cloudberry", "Crystal", "Dandelion", "DeerHide", "DeerMeat",
        "DragonEgg", "Eitr", "ElderBark", "Entrails", "Feathers", "FineWood", "FlametalNew", "Flint", "FreezeGland", "GemstoneRed",
        "GiantBloodSack", "GoblinTotem", "GreydwarfEye", "Guck", "Iron", "JuteRed", "LeatherScraps", "LinenThread", "LoxMeat",
        "LoxPelt", "Mandible", "Mushroom", "MushroomYellow", "Onion", "Raspberry", "RawMeat", "Resin", "Root", "RottenMeat",
        "RoundLog", "ScaleHide", "ShieldCore", "Silver", "SurtlingCore", "Tar", "Thistle", "Tin", "TrollHide", "UndeadBjornRibcage",
        "WolfClaw", "WolfFang", "WolfMeat", "WolfPelt", "Wood", "YggdrasilWood", "YmirRemains"
    };

    private static readonly string[] Trophies =
    {
        "TrophyAbomination", "TrophyBjornUndead", "TrophyBoar", "TrophyCharredMage", "TrophyDeer", "TrophyDraugr", "TrophyDraugrElite",
        "TrophyGhost", "TrophyGoblinShaman", "TrophySGolem", "TrophySkeleton", "TrophySkeletonHildir", "TrophySkeletonPoison"
    };

    private static readonly HashSet<string> Metals = new() { "BlackMetal", "Bronze", "FlametalNew", "Iron", "Silver", "Tin" };

    internal static void Create(List<GameObject> prefabs)
    {
        GameObject player = Engine.CreatePrefab("Player");
        player.AddComponent<ZNetView>();
        Player p = player.AddComponent<Player>();
        p.m_name = "Human";
        p.m_health = 100f;
        p.m_faction = Character.Faction.Players;
        p.m_speed = 7f;
        player.AddComponent<Skills>();
        player.AddComponent<VisEquipment>();
        player.AddComponent<ZSyncAnimation>();
        player.AddComponent<CharacterAnimEvent>();
        prefabs.Add(player);

        GameObject greydwarf = Engine.CreatePrefab("Greydwarf");
        greydwarf.AddComponent<ZNetView>().m_persistent = true;
        Humanoid g = greydwarf.AddComponent<Humanoid>();
        g.m_name = "Greydwarf";
        g.m_health = 40f;
        g.m_speed = 3f;
        greydwarf.AddComponent<MonsterAI>().m_viewRange = 20f;
        prefabs.Add(greydwarf);

        foreach (string name in Materials) prefabs.Add(Item(name, ItemDrop.ItemData.ItemType.Material, 100, !Metals.Contains(name)));
        foreach (string name in Trophies) prefabs.Add(Item(name, ItemDrop.ItemData.ItemType.Trophy, 20, true));
        prefabs.Add(Item("BeltStrength", ItemDrop.ItemData.ItemType.Utility, 1, true));

        GameObject workbench = Station("piece_workbench", "$piece_workbench", prefabs, "Wood", 10);
        GameObject cauldron = Station("piece_cauldron", "$piece_cauldron", prefabs, "Tin", 10);
        GameObject hammer = Item("Hammer", ItemDrop.ItemData.ItemType.Tool, 1, true);
        PieceTable table = hammer.AddComponent<PieceTable>();
        table.m_pieces.AddRange(new[] { workbench, cauldron });
        table.m_categoryLabels.AddRange(new[] { "Misc", "Crafting", "Building", "Furniture" });
        hammer.GetComponent<ItemDrop>().m_itemData.m_shared.m_buildPieces = table;
        prefabs.Add(hammer);
    }

    private static GameObject Item(string name, ItemDrop.ItemData.ItemType type, int stack, bool teleportable)
    {
        GameObject go = Engine.CreatePrefab(name);
        go.AddComponent<ZNetView>().m_persistent = true;
        ItemDrop.ItemData.SharedData shared = go.AddComponent<ItemDrop>().m_itemData.m_shared;
        shared.m_name = name;
        shared.m_itemType = type;
        shared.m_maxStackSize = stack;
        shared.m_teleportable = teleportable;
        return go;
    }

    private static GameObject Station(string name, string label, List<GameObject> prefabs, string material, int amount)
    {
        GameObject go = Engine.CreatePrefab(name);
        go.AddComponent<ZNetView>().m_persistent = true;
        Piece piece = go.AddComponent<Piece>();
        piece.m_name = label;
        piece.m_category = Piece.PieceCategory.Crafting;
        piece.m_resources = new[]
        {
            new Piece.Requirement { m_resItem = prefabs.First(p => p.name == material).GetComponent<ItemDrop>(), m_amount = amount }
        };
        go.AddComponent<CraftingStation>().m_name = label;
        prefabs.Add(go);
        return go;
    }
}
