/*
 * Stand-in for the game's own classes that the plugin reads and patches: the music manager, the
 * main-menu script, the in-game console and world generation. They hold the fields the plugin
 * writes and do no more than the host needs: the menu plays one of its songs, the console prints
 * its lines. The patched methods are kept out of line so that the Harmony patches on them run.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public class BiomeMusic
    {
        public AudioClip[] songs;
    }

    public AudioClip dyingClip;
    public AudioClip deadClip;
    public List<AudioSource> droneSources = new();
    public BiomeMusic[] biomeMusic;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
    }
}

public class PreRunScript : MonoBehaviour
{
    public List<AudioClip> menuSongs = new();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        new AudioSource { clip = this.menuSongs[0] }.Play();
    }
}

public class ConsoleScript : MonoBehaviour
{
    public static ConsoleScript instance;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        instance = this;
    }

    public void LogToConsole(string text)
    {
        Console.WriteLine(text);
    }
}

public class WorldGeneration : MonoBehaviour
{
    public enum OverrideSceneType
    {
        None,
        Tutorial
    }

    public static WorldGeneration world;

    public int biomeDepth;
    public OverrideSceneType biomeOverride;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void FinishWorldGeneration()
    {
    }
}
