/*
 * Stand-in for the Unity engine's classes that the plugin calls. It is no engine: AudioSource is
 * the speaker, writing one line to standard output for each clip it plays, pauses or stops, and
 * Time.unscaledDeltaTime is whatever the host sets for a frame.
 */
namespace UnityEngine;

using System;
using System.Runtime.CompilerServices;

public class Object
{
    public string name { get; set; }
}

public class MonoBehaviour : Object
{
}

public class AudioClip : Object
{
}

public enum AudioType
{
    ACC,
    AIFF,
    MPEG,
    OGGVORBIS,
    WAV
}

public static class Time
{
    public static float unscaledDeltaTime { get; set; }
}

/// <summary>
/// The patched methods are kept out of line so that the Harmony patches on them always run.
/// </summary>
public class AudioSource
{
    public AudioClip clip { get; set; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Play()
    {
        Console.WriteLine($"AudioSource.Play: {this.clip?.name}");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PlayOneShot(AudioClip clip)
    {
        Console.WriteLine($"AudioSource.PlayOneShot: {clip?.name}");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Pause()
    {
        Console.WriteLine($"AudioSource.Pause: {this.clip?.name}");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Stop()
    {
        Console.WriteLine($"AudioSource.Stop: {this.clip?.name}");
    }
}
