/*
 * Loads the plugin once for all tests, as the loader does, from a temporary
 * BepInEx/plugins/CustomizableOST/CustomizableOST.dll with one pack already in the config folder.
 * The plugin's state is static and Harmony's patches are process-wide, so the tests share it and
 * run one at a time.
 */
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Ralmevan.CustomizableOST;

using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[CollectionDefinition("Plugin")]
public class PluginCollection : ICollectionFixture<PluginFixture>
{
}

public sealed class PluginFixture : IDisposable
{
    public static readonly string[] PackFiles =
    {
        "Pain/a.ogg", "Pain/b.OGG", "Pain/notes.txt", "Dying/a.ogg", "Dead/a.wav", "Environment/a.mp3",
        "LayerOverrides/Wasteland/Dying/override.ogg", "LayerOverrides/Tutorial/Environment/tutorial.ogg",
        "MainMenu/menu.ogg", "LevelUp/levelup.ogg"
    };

    public PluginFixture()
    {
        this.Root = Directory.CreateTempSubdirectory("customizable-ost-").FullName;
        this.ConfigRoot = Path.Combine(this.Root, "BepInEx", "config", "CustomizableOST");
        WriteFiles(Path.Combine(this.ConfigRoot, "Pack"), PackFiles);

        var location = Path.Combine(this.Root, "BepInEx", "plugins", "CustomizableOST", "CustomizableOST.dll");
        this.AwakeOutput = Capture(() => GameHost.LoadPlugin(location));
    }

    public string Root { get; }

    public string ConfigRoot { get; }

    public string AwakeOutput { get; }

    public static void WriteFiles(string folder, params string[] files)
    {
        foreach (var file in files.Select(file => Path.Combine(folder, file)))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "not decoded");
        }
    }

    /// <summary>
    /// What the stand-ins print while the action runs: the plugin's log and what the speaker plays.
    /// </summary>
    public static string Capture(Action action)
    {
        var previous = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(previous);
        }

        return output.ToString();
    }

    /// <summary>
    /// A clip's name as the plugin gives it: its path in the config folder.
    /// </summary>
    public static string Track(string path)
    {
        return Path.Combine("Pack", path);
    }

    public static MusicManager StartMusic(int depth, WorldGeneration.OverrideSceneType scene = WorldGeneration.OverrideSceneType.None)
    {
        WorldGeneration.world = new WorldGeneration { biomeDepth = depth, biomeOverride = scene };
        var manager = GameHost.NewMusicManager();
        manager.Start();
        return manager;
    }

    public void Dispose()
    {
        Directory.Delete(this.Root, true);
    }
}
