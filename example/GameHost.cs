/*
 * The example host: plays the BepInEx loader's part (it creates the plugin, sets the installed
 * DLL's path and calls Awake) and the game's part over the stand-ins in stubs/ (one main menu, one
 * music manager and the world), then runs one command a line from standard input until it ends.
 * The README lists the commands. The game's own clips are named "game:..." so that a person can
 * tell them from a pack's.
 */
namespace Ralmevan.CustomizableOST;

using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class GameHost
{
    public static void Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.WriteLine("Usage: Example <path>/BepInEx/plugins/CustomizableOST/CustomizableOST.dll");
            return;
        }

        LoadPlugin(args[0]);

        var menu = new PreRunScript();
        menu.menuSongs.Add(Clip("game:menu"));
        var manager = NewMusicManager();
        WorldGeneration.world = new WorldGeneration();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries), menu, manager))
            {
                Console.WriteLine($"Not understood: {line}");
            }
        }
    }

    public static Plugin LoadPlugin(string location)
    {
        var plugin = new Plugin();
        plugin.Info.Location = location;
        plugin.Awake();
        return plugin;
    }

    public static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    /// <summary>
    /// One source per drone context (0 to 19), a dying and a dead clip and one biome entry per
    /// depth (0 to 10), each with a clip of the game's own.
    /// </summary>
    public static MusicManager NewMusicManager()
    {
        return new MusicManager
        {
            dyingClip = Clip("game:dying"),
            deadClip = Clip("game:dead"),
            droneSources = Enumerable.Range(0, 20).Select(i => new AudioSource { clip = Clip($"game:drone{i}") }).ToList(),
            biomeMusic = Enumerable.Range(0, 11).Select(i => new MusicManager.BiomeMusic { songs = new[] { Clip($"game:biome{i}") } }).ToArray()
        };
    }

    /// <summary>
    /// The world becomes the game's current one and finishes generating.
    /// </summary>
    public static void FinishWorld(WorldGeneration world)
    {
        WorldGeneration.world = world;
        world.FinishWorldGeneration();
    }

    /// <summary>
    /// One frame of the music manager, the given seconds after the last.
    /// </summary>
    public static void Update(MusicManager manager, float seconds)
    {
        Time.unscaledDeltaTime = seconds;
        manager.Update();
    }

    private static bool Run(string[] words, PreRunScript menu, MusicManager manager)
    {
        var command = words.FirstOrDefault();
        var argument = words.Length == 2 ? words[1] : null;
        var hasNumber = int.TryParse(argument, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number);
        var source = hasNumber && number >= 0 && number < manager.droneSources.Count ? manager.droneSources[number] : null;

        switch (command)
        {
            case "menu" when words.Length == 1:
                menu.Start();
                return true;
            case "console" when words.Length == 1:
                new ConsoleScript().Start();
                return true;
            case "world" when hasNumber || argument == "tutorial":
                FinishWorld(hasNumber
                    ? new WorldGeneration { biomeDepth = number }
                    : new WorldGeneration { biomeOverride = WorldGeneration.OverrideSceneType.Tutorial });
                return true;
            case "start" when words.Length == 1:
                manager.Start();
                return true;
            case "update" when float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds):
                Update(manager, seconds);
                return true;
            case "play" when argument == "dying" || argument == "dead":
                new AudioSource { clip = argument == "dying" ? manager.dyingClip : manager.deadClip }.Play();
                return true;
            case "play" when source != null:
                source.Play();
                return true;
            case "pause" when source != null:
                source.Pause();
                return true;
            case "stop" when source != null:
                source.Stop();
                return true;
            case "oneshot" when argument != null:
                new AudioSource().PlayOneShot(Clip(argument));
                return true;
            case "show" when words.Length == 1:
                Show(manager);
                return true;
            default:
                return false;
        }
    }

    private static void Show(MusicManager manager)
    {
        Console.WriteLine($"dyingClip: {manager.dyingClip.name}");
        Console.WriteLine($"deadClip: {manager.deadClip.name}");
        for (var i = 0; i < manager.droneSources.Count; i++)
        {
            Console.WriteLine($"drone {i}: {manager.droneSources[i].clip.name}");
        }

        var depth = WorldGeneration.world.biomeDepth;
        if (depth >= 0 && depth < manager.biomeMusic.Length)
        {
            Console.WriteLine($"songs at depth {depth}: {string.Join(", ", manager.biomeMusic[depth].songs.Select(song => song.name))}");
        }
    }
}
