// The start: lays a game folder, puts the built plug-in into its BepInEx/plugins, runs the BepInEx
// chainloader stand-in and starts the game stand-in at the main menu. The game runs in real time; the console
// reads commands from standard input between frames, one a line; end of input quits.
using System.Collections.Concurrent;
using System.Diagnostics;
using BepInEx.Bootstrap;
using UnityEngine;

bool azuepi = args.Contains("--azuepi"), server = args.Contains("--server");
string folder = args.FirstOrDefault(a => !a.StartsWith("--")) ?? Directory.CreateTempSubdirectory("Vikings_Summoner_game_").FullName;
string plugins = Path.Combine(folder, "BepInEx", "plugins");
Directory.CreateDirectory(plugins);
foreach (string dll in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "plugins"), "*.dll"))
{
    string target = Path.Combine(plugins, Path.GetFileName(dll));
    if (azuepi || !dll.EndsWith("AzuExtendedPlayerInventory.dll")) File.Copy(dll, target, true);
    else File.Delete(target);
}

Output.Written += Console.WriteLine;
Console.WriteLine($"Game folder: {folder}");
GameHost.Boot(folder, server);
Chainloader.Initialize(folder);
Chainloader.Start();
GameHost.StartMenu();

var input = new BlockingCollection<string>();
new Thread(() =>
{
    while (Console.ReadLine() is { } line) input.Add(line);
    input.CompleteAdding();
}) { IsBackground = true }.Start();

const float frame = 1f / 30f;
var clock = Stopwatch.StartNew();
double nextFrame = 0;
float waitUntil = 0f;
while (!GameConsole.QuitRequested)
{
    int steps = Math.Max(1, (int)MathF.Ceiling(Time.timeScale));
    for (int i = 0; i < steps; i++) GameHost.Step(frame / steps);
    if (Time.time >= waitUntil && !GameConsole.QuitRequested && input.TryTake(out string line))
    {
        Console.WriteLine("> " + line);
        waitUntil = Time.time + GameConsole.Run(line);
    }

    if (input.IsCompleted && Time.time >= waitUntil) break;
    nextFrame += frame;
    double sleep = nextFrame - clock.Elapsed.TotalSeconds;
    if (sleep > 0) Thread.Sleep(TimeSpan.FromSeconds(sleep));
}

GameHost.Quit();
Console.WriteLine("Quit");
