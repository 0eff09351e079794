// Stand-in for Valheim's networking and world data: ZDO store, ZDOMan, ZNetView, ZNetScene, ZNet, ZRoutedRpc,
// ZPackage, peers and platform identities. One process holds the server (the host) and any simulated peers;
// each runs as a Session (see Host.cs), and RPCs are delivered in-process in the receiver's session.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class StringExtensionMethods
{
    /// <summary>A hash that stays the same across runs (FNV-1a).</summary>
    public static int GetStableHashCode(this string str)
    {
        unchecked
        {
            // Valheim's own GetStableHashCode uses a different formula, so every hash here differs
            // from the game's value for the same string. That includes each ZDO key and prefab
            // hash written to the world file.
            uint hash = 2166136261;
            foreach (char c in str)
            {
                hash ^= c;
                hash *= 16777619;
            }

            return (int)hash;
        }
    }
}

public static class Utils
{
    public static string GetPrefabName(string name)
    {
        int cut = name.IndexOf('(');
        return (cut >= 0 ? name.Substring(0, cut) : name).Trim();
    }

    public static string GetPrefabName(GameObject gameObject) => GetPrefabName(gameObject.name);

    public static float DistanceXZ(Vector3 a, Vector3 b) => new Vector2(a.x - b.x, a.z - b.z).magnitude;
}

public readonly struct ZDOID : IEquatable<ZDOID>
{
    public static readonly ZDOID None = default;
    public long UserID { get; }
    public uint ID { get; }

    public ZDOID(long userID, uint id)
    {
        UserID = userID;
        ID = id;
    }

    public bool IsNone() => UserID == 0 && ID == 0;
    public bool Equals(ZDOID other) => UserID == other.UserID && ID == other.ID;
    public override bool Equals(object obj) => obj is ZDOID other && Equals(other);
    public override int GetHashCode() => HashCode.Combine(UserID, ID);
    public static bool operator ==(ZDOID a, ZDOID b) => a.Equals(b);
    public static bool operator !=(ZDOID a, ZDOID b) => !a.Equals(b);
    public override string ToString() => UserID + ":" + ID;
}

public static class ZDOVars
{
    public static readonly int s_follow = "follow".GetStableHashCode();
    public static readonly int s_maxInstances = "MaxInstances".GetStableHashCode();
    public static readonly int s_spawnTime = "spawntime".GetStableHashCode();
    public static readonly int s_playerID = "playerID".GetStableHashCode();
    public static readonly int s_playerName = "playerName".GetStableHashCode();
    public static readonly int s_randomSkillFactor = "RandomSkillFactor".GetStableHashCode();
    public static readonly int s_health = "health".GetStableHashCode();
    public static readonly int s_maxHealth = "max_health".GetStableHashCode();
    public static readonly int s_level = "level".GetStableHashCode();
    public static readonly int s_tamed = "tamed".GetStableHashCode();
    public static readonly int s_dead = "dead".GetStableHashCode();
}

/// <summary>A networked object's data: owner, prefab, position and its key/value store.</summary>
public class ZDO
{
    public ZDOID m_uid;
    public bool m_persistent;
    internal bool m_valid = true;
    private long m_owner;
    private int m_prefab;
    private Vector3 m_position;
    internal readonly Dictionary<int, object> m_values = new();

    public ZDO(ZDOID uid, Vector3 position, int prefab)
    {
        m_uid = uid;
        m_position = position;
        m_prefab = prefab;
    }

    public bool IsValid() => m_valid;
    public long GetOwner() => m_owner;
    public void SetOwner(long uid) => m_owner = uid;
    public bool HasOwner() => m_owner != 0;
    public bool IsOwner() => m_owner == ZDOMan.GetSessionID();
    public int GetPrefab() => m_prefab;
    public Vector3 GetPosition() => m_position;
    public void SetPosition(Vector3 position) => m_position = position;

    private T Get<T>(int hash, T defaultValue) => m_values.TryGetValue(hash, out object v) && v is T t ? t : defaultValue;

    public void Set(int hash, int value) => m_values[hash] = value;
    public void Set(int hash, long value) => m_values[hash] = value;
    public void Set(int hash, float value) => m_values[hash] = value;
    public void Set(int hash, bool value) => m_values[hash] = value ? 1 : 0;
    public void Set(int hash, string value) => m_values[hash] = value ?? string.Empty;
    public void Set(string name, int value) => Set(name.GetStableHashCode(), value);
    public void Set(string name, long value) => Set(name.GetStableHashCode(), value);
    public void Set(string name, float value) => Set(name.GetStableHashCode(), value);
    public void Set(string name, bool value) => Set(name.GetStableHashCode(), value);
    public void Set(string name, string value) => Set(name.GetStableHashCode(), value);

    public int GetInt(int hash, int defaultValue = 0) => Get(hash, defaultValue);
    public long GetLong(int hash, long defaultValue = 0) => Get(hash, defaultValue);
    public float GetFloat(int hash, float defaultValue = 0f) => Get(hash, defaultValue);
    public bool GetBool(int hash, bool defaultValue = false) => Get(hash, defaultValue ? 1 : 0) != 0;
    public string GetString(int hash, string defaultValue = "") => Get(hash, defaultValue);
    public int GetInt(string name, int defaultValue = 0) => GetInt(name.GetStableHashCode(), defaultValue);
    public long GetLong(string name, long defaultValue = 0) => GetLong(name.GetStableHashCode(), defaultValue);
    public float GetFloat(string name, float defaultValue = 0f) => GetFloat(name.GetStableHashCode(), defaultValue);
    public bool GetBool(string name, bool defaultValue = false) => GetBool(name.GetStableHashCode(), defaultValue);
    public string GetString(string name, string defaultValue = "") => GetString(name.GetStableHashCode(), defaultValue);

    /// <summary>
    /// This byte layout belongs to the stub and is not the game's ZDO save format, so the world
    /// files written and read here do not match the game's.
    /// </summary>
    internal void Write(BinaryWriter w)
    {
        w.Write(m_uid.UserID);
        w.Write(m_uid.ID);
        w.Write(m_prefab);
        w.Write(m_position.x);
        w.Write(m_position.y);
        w.Write(m_position.z);
        w.Write(m_values.Count);
        foreach (KeyValuePair<int, object> pair in m_values)
        {
            w.Write(pair.Key);
            switch (pair.Value)
            {
                case int i: w.Write((byte)0); w.Write(i); break;
                case long l: w.Write((byte)1); w.Write(l); break;
                case float f: w.Write((byte)2); w.Write(f); break;
                case string s: w.Write((byte)3); w.Write(s); break;
            }
        }
    }

    internal static ZDO Read(BinaryReader r)
    {
        var zdo = new ZDO(new ZDOID(r.ReadInt64(), r.ReadUInt32()), default, r.ReadInt32()) { m_persistent = true };
        zdo.m_position = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
        for (int n = r.ReadInt32(); n > 0; n--)
        {
            int key = r.ReadInt32();
            zdo.m_values[key] = r.ReadByte() switch
            {
                0 => r.ReadInt32(),
                1 => r.ReadInt64(),
                2 => r.ReadSingle(),
                _ => r.ReadString()
            };
        }

        return zdo;
    }
}

/// <summary>Holds every ZDO of the world; creates, finds, destroys, saves and loads them.</summary>
public class ZDOMan
{
    public static ZDOMan instance;
    private static readonly int s_portalHash = "portal_wood".GetStableHashCode();
    public readonly Dictionary<ZDOID, ZDO> m_objectsByID = new();
    public readonly List<ZDO> m_portalObjects = new();
    private readonly List<ZDO> m_loadedData = new();
    private uint m_nextUid = 1;

    public ZDOMan()
    {
        instance = this;
    }

    public static long GetSessionID() => Session.Current.Id;

    public ZDO CreateNewZDO(Vector3 position, int prefabHash)
    {
        ZDOID uid;
        do uid = new ZDOID(GetSessionID(), m_nextUid++);
        while (m_objectsByID.ContainsKey(uid));
        var zdo = new ZDO(uid, position, prefabHash);
        zdo.SetOwner(GetSessionID());
        m_objectsByID[uid] = zdo;
        AddIfPortal(zdo, prefabHash);
        return zdo;
    }

    public void AddIfPortal(ZDO zdo, int prefabHash)
    {
        if (prefabHash == s_portalHash) m_portalObjects.Add(zdo);
    }

    public ZDO GetZDO(ZDOID id) => m_objectsByID.TryGetValue(id, out ZDO zdo) ? zdo : null;

    public void DestroyZDO(ZDO zdo)
    {
        if (!zdo.IsOwner()) return;
        HandleDestroyedZDO(zdo.m_uid);
    }

    public void HandleDestroyedZDO(ZDOID uid)
    {
        if (!m_objectsByID.TryGetValue(uid, out ZDO zdo)) return;
        m_objectsByID.Remove(uid);
        m_portalObjects.Remove(zdo);
        zdo.m_valid = false;
    }

    public void Save(BinaryWriter writer)
    {
        List<ZDO> saved = m_objectsByID.Values.Where(z => z.m_persistent).ToList();
        writer.Write(saved.Count);
        foreach (ZDO zdo in saved) zdo.Write(writer);
    }

    public void ResetBeforeLoad()
    {
        m_objectsByID.Clear();
        m_portalObjects.Clear();
        m_loadedData.Clear();
    }

    /// <summary>Reads the saved ZDOs; LoadChunks then puts them into the world.</summary>
    public void Load(BinaryReader reader, int version)
    {
        for (int n = reader.ReadInt32(); n > 0; n--) m_loadedData.Add(ZDO.Read(reader));
    }

    public void LoadChunks()
    {
        foreach (ZDO zdo in m_loadedData)
        {
            m_objectsByID[zdo.m_uid] = zdo;
            AddIfPortal(zdo, zdo.GetPrefab());
        }

        m_loadedData.Clear();
    }

    public void ShutDown()
    {
        foreach (ZDO zdo in m_objectsByID.Values) zdo.m_valid = false;
        m_objectsByID.Clear();
        m_portalObjects.Clear();
        if (instance == this) instance = null;
    }

    /// <summary>A gone peer's objects pass to the server.</summary>
    internal void ReleasePeer(long uid)
    {
        foreach (ZDO zdo in m_objectsByID.Values)
            if (zdo.GetOwner() == uid) zdo.SetOwner(Session.Host.Id);
    }
}

public class ZPackage
{
    private readonly MemoryStream m_stream;
    private readonly BinaryWriter m_writer;
    private readonly BinaryReader m_reader;

    public ZPackage() : this(Array.Empty<byte>())
    {
    }

    public ZPackage(byte[] data)
    {
        m_stream = new MemoryStream();
        m_stream.Write(data, 0, data.Length);
        m_stream.Position = 0;
        m_writer = new BinaryWriter(m_stream);
        m_reader = new BinaryReader(m_stream);
    }

    public byte[] GetArray() => m_stream.ToArray();
    public void Write(int value) => m_writer.Write(value);
    public void Write(string value) => m_writer.Write(value ?? string.Empty);

    public void Write(ZDOID id)
    {
        m_writer.Write(id.UserID);
        m_writer.Write(id.ID);
    }

    public int ReadInt() => m_reader.ReadInt32();
    public string ReadString() => m_reader.ReadString();
    public ZDOID ReadZDOID() => new(m_reader.ReadInt64(), m_reader.ReadUInt32());
}

/// <summary>Routes RPCs between sessions: to one peer, to the server, or to everybody (target 0).</summary>
public class ZRoutedRpc
{
    public const long Everybody = 0L;
    public static ZRoutedRpc instance;
    private readonly Dictionary<string, Delegate> m_functions = new();

    public ZRoutedRpc()
    {
        instance = this;
    }

    public long m_id => Session.Current.Id;
    public long GetServerPeerID() => Session.Host.Id;

    public void Register(string name, Action<long> f) => m_functions[name] = f;
    public void Register<T>(string name, Action<long, T> f) => m_functions[name] = f;
    public void Register<T, U>(string name, Action<long, T, U> f) => m_functions[name] = f;
    public void Register<T, U, V>(string name, Action<long, T, U, V> f) => m_functions[name] = f;

    public void InvokeRoutedRPC(string methodName, params object[] parameters) =>
        InvokeRoutedRPC(GetServerPeerID(), ZDOID.None, methodName, parameters);

    public void InvokeRoutedRPC(long targetPeerID, string methodName, params object[] parameters) =>
        InvokeRoutedRPC(targetPeerID, ZDOID.None, methodName, parameters);

    public void InvokeRoutedRPC(long targetPeerID, ZDOID targetZDO, string methodName, params object[] parameters)
    {
        long sender = m_id;
        IEnumerable<Session> targets = targetPeerID == Everybody
            ? Session.All()
            : Session.All().Where(s => s.Id == targetPeerID);
        foreach (Session target in targets.ToList())
        {
            // Only ZPackage arguments are copied for each receiver; every other argument reaches
            // the handlers as the same object. The game serializes every parameter it sends to
            // another peer.
            object[] args = parameters.Select(p => p is ZPackage pkg ? new ZPackage(pkg.GetArray()) : p).ToArray();
            using (Session.Enter(target))
            {
                if (targetZDO.IsNone()) Handle(m_functions, sender, methodName, args);
                else if (ZNetScene.instance != null && ZNetScene.instance.FindInstance(targetZDO) is { } go &&
                         go.GetComponent<ZNetView>() is { } nview)
                    Handle(nview.m_functions, sender, methodName, args);
            }
        }
    }

    internal static void Handle(Dictionary<string, Delegate> functions, long sender, string method, object[] args)
    {
        if (!functions.TryGetValue(method, out Delegate f)) return;
        try
        {
            f.DynamicInvoke(new object[] { sender }.Concat(args).ToArray());
        }
        catch (System.Reflection.TargetInvocationException e)
        {
            Debug.LogException(e.InnerException ?? e);
        }
    }
}

public struct PlatformUserID
{
    public string m_platform;
    public string m_userID;

    public PlatformUserID(string platform, string userID)
    {
        m_platform = platform;
        m_userID = userID;
    }

    public override string ToString() => m_platform + "_" + m_userID;
}

public struct CrossNetworkUserInfo
{
    public PlatformUserID m_id;
    public string m_displayName;
}

public class UserInfo
{
    public string Name;
    public PlatformUserID UserId;

    public static UserInfo GetLocalUser() => new() { Name = Session.Current.Name, UserId = Session.Current.UserId };
}

public class ZNetPeer
{
    public long m_uid;
    public ZDOID m_characterID;
    public string m_playerName;
}

/// <summary>The network manager: server flag, world time, peers and the player list.</summary>
public class ZNet : MonoBehaviour
{
    public static ZNet instance;
    public readonly List<ZNetPeer> m_peers = new();
    public double m_netTime;

    public struct PlayerInfo
    {
        public string m_name;
        public CrossNetworkUserInfo m_userInfo;
        public ZDOID m_characterID;
    }

    private void Awake()
    {
        instance = this;
        new ZDOMan();
        new ZRoutedRpc();
    }

    private void Update() => m_netTime += Time.deltaTime;

    private void OnDestroy()
    {
        if (instance != this) return;
        instance = null;
        ZRoutedRpc.instance = null;
    }

    public bool IsServer() => Session.Current.IsServer;
    public DateTime GetTime() => new((long)(m_netTime * TimeSpan.TicksPerSecond));

    public List<PlayerInfo> GetPlayerList()
    {
        var list = new List<PlayerInfo>();
        foreach (Session session in Session.All())
        {
            Player player = session.Player;
            if (!player || player.m_nview == null || !player.m_nview.IsValid()) continue;
            list.Add(new PlayerInfo
            {
                m_name = player.GetPlayerName(),
                m_characterID = player.m_nview.GetZDO().m_uid,
                m_userInfo = new CrossNetworkUserInfo { m_id = session.UserId, m_displayName = session.Name }
            });
        }

        return list;
    }

    public ZNetPeer GetPeer(long uid) => m_peers.Find(p => p.m_uid == uid);

    public void Disconnect(ZNetPeer peer)
    {
        if (!m_peers.Remove(peer)) return;
        Session session = Session.ById(peer.m_uid);
        if (session?.Player)
            using (Session.Enter(session))
                ZNetScene.instance.Destroy(session.Player.gameObject);
        ZDOMan.instance?.ReleasePeer(peer.m_uid);
        Session.Remove(session);
        Output.Write($"{peer.m_playerName} disconnected");
    }
}

/// <summary>A networked object's link to its ZDO, with per-object RPCs.</summary>
public class ZNetView : MonoBehaviour
{
    public static bool m_forceDisableInit;
    internal static ZDO s_initZDO;
    public bool m_persistent;
    internal ZDO m_zdo;
    internal readonly Dictionary<string, Delegate> m_functions = new();

    private void Awake()
    {
        if (m_forceDisableInit || ZDOMan.instance == null) return;
        if (s_initZDO != null)
        {
            m_zdo = s_initZDO;
            s_initZDO = null;
        }
        else
        {
            m_zdo = ZDOMan.instance.CreateNewZDO(transform.position, Utils.GetPrefabName(gameObject).GetStableHashCode());
            m_zdo.m_persistent = m_persistent;
        }

        ZNetScene.instance?.AddInstance(m_zdo, this);
    }

    private void OnDestroy()
    {
        if (m_zdo != null) ZNetScene.instance?.RemoveInstance(m_zdo);
    }

    public bool IsValid() => m_zdo != null && m_zdo.IsValid();
    public ZDO GetZDO() => m_zdo;
    public bool IsOwner() => IsValid() && m_zdo.IsOwner();
    public void ResetZDO() => m_zdo = null;

    public void ClaimOwnership()
    {
        if (IsValid()) m_zdo.SetOwner(ZDOMan.GetSessionID());
    }

    public void Destroy() => ZNetScene.instance.Destroy(gameObject);

    public void Register(string name, Action<long> f) => m_functions[name] = f;

    public void InvokeRPC(string method, params object[] parameters)
    {
        if (IsValid()) ZRoutedRpc.instance.InvokeRoutedRPC(m_zdo.GetOwner(), m_zdo.m_uid, method, parameters);
    }
}

/// <summary>The scene's networked objects: prefabs by name and hash, an instance per loaded ZDO.</summary>
public class ZNetScene : MonoBehaviour
{
    public const float ActiveArea = 64f;
    public static ZNetScene instance;
    public List<GameObject> m_prefabs = new();
    public List<GameObject> m_nonNetViewPrefabs = new();
    internal readonly Dictionary<int, GameObject> m_namedPrefabs = new();
    internal readonly Dictionary<ZDO, ZNetView> m_instances = new();

    private void Awake()
    {
        instance = this;
        foreach (GameObject prefab in m_prefabs.Concat(m_nonNetViewPrefabs))
            if (prefab) m_namedPrefabs[prefab.name.GetStableHashCode()] = prefab;
    }

    private void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    public GameObject GetPrefab(string name) => GetPrefab(name.GetStableHashCode());
    public GameObject GetPrefab(int hash) => m_namedPrefabs.TryGetValue(hash, out GameObject prefab) ? prefab : null;

    internal void AddInstance(ZDO zdo, ZNetView nview) => m_instances[zdo] = nview;

    internal void RemoveInstance(ZDO zdo)
    {
        if (m_instances.TryGetValue(zdo, out ZNetView nview) && !Object.Alive(nview)) m_instances.Remove(zdo);
    }

    public ZNetView FindInstance(ZDO zdo) => m_instances.TryGetValue(zdo, out ZNetView nview) && nview ? nview : null;

    public GameObject FindInstance(ZDOID id)
    {
        ZDO zdo = ZDOMan.instance?.GetZDO(id);
        ZNetView nview = zdo != null ? FindInstance(zdo) : null;
        return nview ? nview.gameObject : null;
    }

    public void Destroy(GameObject go)
    {
        ZNetView nview = go.GetComponent<ZNetView>();
        if (nview && nview.GetZDO() != null)
        {
            ZDO zdo = nview.GetZDO();
            nview.ResetZDO();
            m_instances.Remove(zdo);
            if (zdo.IsOwner()) ZDOMan.instance.DestroyZDO(zdo);
        }

        Object.Destroy(go);
    }

    private void Update()
    {
        var playerPositions = Player.GetAllPlayers().Where(p => p && !p.IsDead()).Select(p => p.transform.position).ToList();
        foreach (KeyValuePair<ZDO, ZNetView> pair in m_instances.ToList())
        {
            ZDO zdo = pair.Key;
            ZNetView nview = pair.Value;
            if (!nview)
            {
                m_instances.Remove(zdo);
                continue;
            }

            if (!zdo.IsValid())
            {
                m_instances.Remove(zdo);
                nview.ResetZDO();
                Object.Destroy(nview.gameObject);
                continue;
            }

            Vector3 position = nview.transform.position;
            if (zdo.IsOwner() || !zdo.HasOwner()) zdo.SetPosition(position);
            if (zdo.m_persistent && !playerPositions.Any(p => Utils.DistanceXZ(p, position) < ActiveArea + 16f))
            {
                m_instances.Remove(zdo);
                nview.ResetZDO();
                Object.Destroy(nview.gameObject);
            }
        }

        if (ZDOMan.instance == null) return;
        foreach (ZDO zdo in ZDOMan.instance.m_objectsByID.Values.ToList())
        {
            if (!zdo.m_persistent || m_instances.ContainsKey(zdo) || !playerPositions.Any(p => Utils.DistanceXZ(p, zdo.GetPosition()) < ActiveArea)) continue;
            GameObject prefab = GetPrefab(zdo.GetPrefab());
            if (!prefab) continue;
            if (!zdo.HasOwner()) zdo.SetOwner(Session.Host.Id);
            ZNetView.s_initZDO = zdo;
            Object.Instantiate(prefab, zdo.GetPosition(), Quaternion.identity);
            ZNetView.s_initZDO = null;
        }
    }
}

/// <summary>The plain world's ground: flat, at height 0.</summary>
public class ZoneSystem : MonoBehaviour
{
    public static ZoneSystem instance;

    private void Awake() => instance = this;

    private void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    public bool GetSolidHeight(Vector3 p, out float height, int heightMargin = 1000)
    {
        // The heightMargin argument is ignored, and every point reports solid ground.
        height = 0f;
        return true;
    }

    public float GetGroundHeight(Vector3 p) => 0f;
}

/// <summary>Paths on the plain world's open ground are straight lines.</summary>
public class Pathfinding : MonoBehaviour
{
    public static Pathfinding instance;

    public enum AgentType
    {
        Humanoid = 1
    }

    private void Awake() => instance = this;

    private void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    public bool GetPath(Vector3 from, Vector3 to, List<Vector3> path, AgentType agentType, bool requireFullPath = false,
        bool cleanup = true, bool havePath = false)
    {
        // The agentType, requireFullPath, cleanup and havePath arguments are ignored, unlike the
        // game's navmesh search. The path is always two points long and the call always succeeds.
        path.Clear();
        path.Add(from);
        path.Add(to);
        return true;
    }
}
