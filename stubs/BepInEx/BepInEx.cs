// Stand-in for BepInEx: plug-in attributes, BaseUnityPlugin, paths, the chainloader that loads plug-ins from
// BepInEx/plugins, log sources, and ThreadingHelper running queued work on the frame loop.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = new Version(Version);
        }

        public string GUID { get; }
        public string Name { get; }
        public Version Version { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        [Flags]
        public enum DependencyFlags
        {
            HardDependency = 1,
            SoftDependency = 2
        }

        /// <summary>
        /// Only the GUID-and-flags form exists in this stub, so no minimum version is kept or
        /// checked. BepInEx's own attribute also takes a minimum version string.
        /// </summary>
        public BepInDependency(string DependencyGUID, DependencyFlags Flags = DependencyFlags.HardDependency)
        {
            this.DependencyGUID = DependencyGUID;
            this.Flags = Flags;
        }

        public string DependencyGUID { get; }
        public DependencyFlags Flags { get; }
    }

    public class PluginInfo
    {
        public BepInPlugin Metadata { get; internal set; }
        public IEnumerable<BepInDependency> Dependencies { get; internal set; }
        public string Location { get; internal set; }
        public BaseUnityPlugin Instance { get; internal set; }
        internal Type Type;
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            // A plug-in class without BepInPlugin fails here with a NullReferenceException on
            // metadata.GUID. BepInEx instead throws an InvalidOperationException that names the
            // missing attribute.
            BepInPlugin metadata = GetType().GetCustomAttribute<BepInPlugin>();
            Info = Chainloader.PluginInfos.TryGetValue(metadata.GUID, out PluginInfo info) ? info : new PluginInfo { Metadata = metadata };
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, metadata.GUID + ".cfg"), false, metadata);
            Logger = BepInEx.Logging.Logger.CreateLogSource(metadata.Name);
        }

        public PluginInfo Info { get; }
        public ConfigFile Config { get; }
        protected ManualLogSource Logger { get; }
    }

    public static class Paths
    {
        public static string GameRootPath { get; private set; }
        public static string BepInExRootPath => Path.Combine(GameRootPath, "BepInEx");
        public static string ConfigPath => Path.Combine(BepInExRootPath, "config");
        public static string PluginPath => Path.Combine(BepInExRootPath, "plugins");

        internal static void SetRoot(string gameRoot) => GameRootPath = Path.GetFullPath(gameRoot);
    }

    /// <summary>Runs work queued from other threads on the frame loop.</summary>
    public sealed class ThreadingHelper : MonoBehaviour, ISynchronizeInvoke
    {
        private readonly ConcurrentQueue<Action> m_queue = new();
        private int m_mainThread;

        public static ThreadingHelper Instance { get; private set; }
        public static ISynchronizeInvoke SynchronizingObject => Instance;

        private void Awake()
        {
            Instance = this;
            m_mainThread = Environment.CurrentManagedThreadId;
        }

        private void Update()
        {
            while (m_queue.TryDequeue(out Action action)) action();
        }

        public bool InvokeRequired => Environment.CurrentManagedThreadId != m_mainThread;

        public IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            var result = new Result();
            m_queue.Enqueue(() =>
            {
                try
                {
                    result.Value = method.DynamicInvoke(args);
                }
                catch (TargetInvocationException e)
                {
                    UnityEngine.Debug.LogException(e.InnerException ?? e);
                }

                result.Complete();
            });
            return result;
        }

        public object EndInvoke(IAsyncResult result)
        {
            result.AsyncWaitHandle.WaitOne();
            return ((Result)result).Value;
        }

        public object Invoke(Delegate method, object[] args) => InvokeRequired ? EndInvoke(BeginInvoke(method, args)) : method.DynamicInvoke(args);

        private sealed class Result : IAsyncResult
        {
            private readonly ManualResetEvent m_done = new(false);
            internal object Value;
            public bool IsCompleted { get; private set; }
            public WaitHandle AsyncWaitHandle => m_done;
            public object AsyncState => null;
            public bool CompletedSynchronously => false;

            internal void Complete()
            {
                IsCompleted = true;
                m_done.Set();
            }
        }
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        public static readonly Dictionary<string, PluginInfo> PluginInfos = new();
        public static GameObject ManagerObject { get; private set; }
        private static readonly ManualLogSource Log = Logger.CreateLogSource("BepInEx");

        public static void Initialize(string gameRoot)
        {
            Paths.SetRoot(gameRoot);
            Directory.CreateDirectory(Paths.PluginPath);
            Directory.CreateDirectory(Paths.ConfigPath);
        }

        /// <summary>Loads every plug-in in BepInEx/plugins, dependencies first, each as a component of the manager object.</summary>
        public static void Start()
        {
            ManagerObject = new GameObject("BepInEx_Manager");
            UnityEngine.Object.DontDestroyOnLoad(ManagerObject);
            ManagerObject.AddComponent<ThreadingHelper>();
            Log.LogMessage("Chainloader started");

            var found = new Dictionary<string, PluginInfo>();
            foreach (string dll in Directory.GetFiles(Paths.PluginPath, "*.dll", SearchOption.AllDirectories))
            {
                // An assembly that cannot be loaded, or whose types cannot be listed, throws out
                // of Start here. BepInEx logs such failures and goes on with the other files.
                Assembly assembly = Assembly.LoadFrom(dll);
                foreach (Type type in assembly.GetTypes().Where(t => typeof(BaseUnityPlugin).IsAssignableFrom(t) && !t.IsAbstract))
                {
                    BepInPlugin metadata = type.GetCustomAttribute<BepInPlugin>();
                    if (metadata == null) continue;
                    found[metadata.GUID] = new PluginInfo
                    {
                        Metadata = metadata, Location = dll, Type = type,
                        Dependencies = type.GetCustomAttributes<BepInDependency>().ToList()
                    };
                }
            }

            Log.LogInfo($"{found.Count} plugin(s) to load");
            var loaded = new HashSet<string>();
            foreach (PluginInfo info in found.Values) LoadPlugin(info, found, loaded);
            Log.LogMessage("Chainloader startup complete");
        }

        private static void LoadPlugin(PluginInfo info, Dictionary<string, PluginInfo> found, HashSet<string> loaded)
        {
            if (!loaded.Add(info.Metadata.GUID)) return;
            foreach (BepInDependency dependency in info.Dependencies)
            {
                if (found.TryGetValue(dependency.DependencyGUID, out PluginInfo other)) LoadPlugin(other, found, loaded);
                else if ((dependency.Flags & BepInDependency.DependencyFlags.HardDependency) != 0)
                {
                    Log.LogError($"Could not load [{info.Metadata.Name}] because it needs {dependency.DependencyGUID}");
                    return;
                }
            }

            // A dependency that was found but stopped at its own hard check still lets this
            // plug-in load. BepInEx instead skips plug-ins whose dependencies failed to load.
            if (!found.TryGetValue(info.Metadata.GUID, out _) || PluginInfos.ContainsKey(info.Metadata.GUID)) return;
            Log.LogInfo($"Loading [{info.Metadata.Name} {info.Metadata.Version}]");
            PluginInfos[info.Metadata.GUID] = info;
            info.Instance = (BaseUnityPlugin)ManagerObject.AddComponent(info.Type);
        }
    }
}

namespace BepInEx.Logging
{
    public enum LogLevel
    {
        Error = 2,
        Warning = 4,
        Message = 8,
        Info = 16
    }

    public class ManualLogSource
    {
        public ManualLogSource(string sourceName) => SourceName = sourceName;

        public string SourceName { get; }

        public void Log(LogLevel level, object data)
        {
            string line = $"[{level,-7}:{SourceName,10}] {data}";
            if (level == LogLevel.Error) Output.Errors.Add(line);
            Output.Write(line);
            if (Paths.GameRootPath != null) File.AppendAllText(Path.Combine(Paths.BepInExRootPath, "LogOutput.log"), line + Environment.NewLine);
        }

        public void LogError(object data) => Log(LogLevel.Error, data);
        public void LogWarning(object data) => Log(LogLevel.Warning, data);
        public void LogMessage(object data) => Log(LogLevel.Message, data);
        public void LogInfo(object data) => Log(LogLevel.Info, data);
    }

    public static class Logger
    {
        public static ManualLogSource CreateLogSource(string sourceName) => new(sourceName);
    }
}
