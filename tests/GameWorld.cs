global using UnityEngine;
global using Object = UnityEngine.Object;
using System.Reflection;
using BepInEx.Bootstrap;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Vikings_Summoner.Tests;

/// <summary>The game stand-in with the built plug-in (and the AzuEPI stand-in) loaded by the chainloader once a
/// process, as the host loads them; each test gets a fresh world and reads what the game printed.</summary>
public sealed class GameWorld : IDisposable
{
    /// <summary>
    /// Set once per process by Boot. Null means the plug-in is not loaded yet.
    /// </summary>
    public static string Folder = null!;
    public readonly List<string> Lines = new();

    public GameWorld(bool enter = true)
    {
        // Loads the plug-in only on the first construction. Every later world reuses it.
        Boot();
        // Cleared here so the check in Dispose sees only this test's errors.
        Output.Errors.Clear();
        Output.Written += Lines.Add;
        // A fixed seed keeps random game behaviour the same from run to run.
        UnityEngine.Random.InitState(1);
        if (GameHost.InWorld) GameHost.StartMenu();
        // Each test starts in a world that was never saved, so nothing from an earlier test is
        // loaded.
        GameHost.ForgetWorld();
        if (!enter) return;
        GameHost.EnterWorld();
        // The first 0.2 s of frames run so the player exists before the test starts.
        Advance(0.2f);
    }

    private static void Boot()
    {
        if (Folder != null) return;
        Folder = Directory.CreateTempSubdirectory("vikings_summoner_tests_").FullName;
        string plugins = Path.Combine(Folder, "BepInEx", "plugins");
        Directory.CreateDirectory(plugins);
        foreach (string dll in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "plugins"), "*.dll"))
            File.Copy(dll, Path.Combine(plugins, Path.GetFileName(dll)));
        GameHost.Boot(Folder, false);
        Chainloader.Initialize(Folder);
        Chainloader.Start();
        GameHost.StartMenu();
        GameHost.Advance(0.1f);
    }

    private readonly List<Action> m_restore = new();

    public static BepInEx.BaseUnityPlugin Plugin => Chainloader.PluginInfos["caldebex.Vikings_Summoner"].Instance;

    /// <summary>Sets one of the plug-in's settings for this test; it is set back afterwards.</summary>
    public void Set<T>(string section, string key, T value) => Set(Plugin.Config.Bind(section, key, value), value!);

    public void Set(BepInEx.Configuration.ConfigEntryBase entry, object value)
    {
        // The value before the change is captured, so Dispose can put it back.
        object old = entry.BoxedValue;
        m_restore.Add(() => entry.BoxedValue = old);
        entry.BoxedValue = value;
    }


    public void Dispose()
    {
        Output.Written -= Lines.Add;
        // Undoes the Set calls in the order they were made.
        foreach (Action restore in m_restore) restore();
        Time.timeScale = 1f;
        if (GameHost.InWorld) GameHost.StartMenu();
        // Runs after all cleanup, so a failure here still leaves the next test a clean state.
        Assert.Empty(Output.Errors);
    }

    public static Player Player => Player.m_localPlayer;

    public static void Advance(float seconds) => GameHost.Advance(seconds);

    /// <summary>Runs console commands; a `wait` advances the game.</summary>
    public void Run(params string[] commands)
    {
        // GameConsole.Run returns the seconds to advance. This is nonzero only for `wait`.
        foreach (string command in commands) Advance(GameConsole.Run(command));
    }

    public bool Printed(string text) => Lines.Any(l => l.Contains(text));
    public int Count(string text) => Lines.Count(l => l.Contains(text));

    /// <summary>The local player equips the totem at the given Blood Magic and casts once.</summary>
    public void Cast(string totem = "RD_totem_inv_meadows", int bloodMagic = 20, int quality = 1)
    {
        // An item is given only if none with this name and quality is held, so repeated casts
        // reuse one totem.
        if (!Player.GetInventory().GetAllItems().Any(i => i.m_shared.m_name == totem && i.m_quality == quality))
            Run($"give {totem} 1 {quality}");
        ItemDrop.ItemData item = Player.GetInventory().GetAllItems().First(i => i.m_shared.m_name == totem && i.m_quality == quality);
        Player.EquipItem(item);
        Run($"skill BloodMagic {bloodMagic}", "attack");
        // One second lets the attack spawn the summon before the caller looks for it.
        Advance(1f);
    }

    /// <summary>The loaded, living summons (tamed creatures), oldest first.</summary>
    public static List<Character> Summons => Character.GetAllCharacters()
        .Where(c => c && c.IsTamed() && !c.IsDead()).OrderBy(c => c.m_nview.GetZDO().GetLong(ZDOVars.s_spawnTime)).ToList();

    /// <summary>Every summon's ZDO in the world, loaded or not.</summary>
    public static List<ZDO> SummonZdos => ZDOMan.instance.m_objectsByID.Values.Where(z => z.GetBool(ZDOVars.s_tamed)).ToList();

    public static Character? Summon => Summons.FirstOrDefault();

    /// <summary>Runs frames while real time passes (for the plug-in's file watcher).</summary>
    public static void Pump(double seconds)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < seconds)
        {
            // Each loop is one 0.05 s game frame plus 20 ms of wall clock. Game time and real time
            // therefore differ.
            GameHost.Step(0.05f);
            Thread.Sleep(20);
        }
    }

    public static void Damage(Character c, float damage)
    {
        var hit = new HitData();
        hit.m_damage.m_damage = damage;
        c.ApplyDamage(hit, true, true);
    }

    public static string ConfigText => File.ReadAllText(Path.Combine(Folder, "BepInEx", "config", "caldebex.Vikings_Summoner.cfg"));

    /// <summary>A static member of the loaded plug-in, found by reflection.</summary>
    public static object PluginStatic(string type, string member)
    {
        Type t = Chainloader.PluginInfos["caldebex.Vikings_Summoner"].Instance.GetType().Assembly.GetType("Vikings_Summoner." + type)!;
        const BindingFlags any = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        // A field is tried first, then a property. A member that is neither throws.
        return t.GetField(member, any)?.GetValue(null) ?? t.GetProperty(member, any)!.GetValue(null)!;
    }
}
