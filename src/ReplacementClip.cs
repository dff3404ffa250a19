/*
 * A single replacement audio file for a music context. It keeps the file's full path and its path
 * relative to the config root, and loads the AudioClip only the first time Clip is read. It also
 * holds the repeat interval and play, pause and stop timestamps used by MusicSelection.
 */
namespace Ralmevan.CustomizableOST;

using System.Collections.Generic;
using UnityEngine;

internal class ReplacementClip
{
    public readonly string ConfigRoot;
    public readonly string FullPath;
    public readonly string ResolvedPath;

    /// <summary>
    /// Ensures at most one load attempt; a failed load leaves clip null and Clip keeps returning
    /// null without reading the file again.
    /// </summary>
    private bool loadAttempted = false;

    private AudioClip clip;
    public AudioClip Clip
    {
        get {
            if (this.clip == null && !loadAttempted) {
                loadAttempted = true;
                this.clip = ClipLoader.LoadClip(this.FullPath, this.ResolvedPath);
            }
            return this.clip;
        }
    }

    public readonly MusicContext Context;
    public readonly double RepeatInterval;

    /// <summary>
    /// These stay 0 until set from outside; GetReplacement treats a pause/stop maximum near 0 as
    /// never paused or stopped.
    /// </summary>
    public double LastPlayedTime { get; set; }
    public double LastPausedTime { get; set; }
    public double LastStoppedTime { get; set; }

    public ReplacementClip(string configRoot, string fullPath, MusicContext context, double repeatInterval)
    {
        this.ConfigRoot = configRoot;
        this.FullPath = fullPath;
        var index = this.FullPath.IndexOf(this.ConfigRoot);
        // Example: configRoot C:\cfg\CustomizableOST and file
        // C:\cfg\CustomizableOST\Pack\Dead\a.ogg give Pack\Dead\a.ogg, with the +1 removing the
        // separator; if configRoot is not at the start, the full path is kept.
        this.ResolvedPath = index == 0 ? this.FullPath.Remove(0, this.ConfigRoot.Length + 1) : this.FullPath;

        this.Context = context;
        this.RepeatInterval = repeatInterval;

        this.LastPlayedTime = 0;
        this.LastPausedTime = 0;
        this.LastStoppedTime = 0;
    }
}
