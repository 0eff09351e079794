using System.Reflection;
using BepInEx.Bootstrap;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Vikings_Summoner.Tests;

/// <summary>The game stand-in with the built plug-in (and the AzuEPI stand-in) loaded by the chainloader once a
/// process, as the host loads them; each test gets a fresh world and reads what the game printed.</summary>
public sealed class GameWorld : IDisposable
{
    public static string Folder = null!;
    public readonly List<string> Lines = new();

    public GameWorld(bool enter = true)
    {
        Boot();
        Output.Errors.Clear();
        Output.Written += Lines.Add;
        if (GameHost.InWorld) GameHost.StartMenu();
        GameHost.ForgetWorld();
        if (!enter) return;
        GameHost.EnterWorld();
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

    public void Dispose()
    {
        Output.Written -= Lines.Add;
        Time.timeScale = 1f;
        if (GameHost.InWorld) GameHost.StartMenu();
        Assert.Empty(Output.Errors);
    }

    public static Player Player => Player.m_localPlayer;

    public static void Advance(float seconds) => GameHost.Advance(seconds);

    /// <summary>Runs console commands; a `wait` advances the game.</summary>
    public void Run(params string[] commands)
    {
        foreach (string command in commands) Advance(GameConsole.Run(command));
    }

    public bool Printed(string text) => Lines.Any(l => l.Contains(text));

    public static string ConfigText => File.ReadAllText(Path.Combine(Folder, "BepInEx", "config", "caldebex.Vikings_Summoner.cfg"));

    /// <summary>A static member of the loaded plug-in, found by reflection.</summary>
    public static object PluginStatic(string type, string member)
    {
        Type t = Chainloader.PluginInfos["caldebex.Vikings_Summoner"].Instance.GetType().Assembly.GetType("Vikings_Summoner." + type)!;
        const BindingFlags any = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        return t.GetField(member, any)?.GetValue(null) ?? t.GetProperty(member, any)!.GetValue(null)!;
    }
}
