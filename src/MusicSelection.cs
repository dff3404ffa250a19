/*
 * Builds the catalogue of replacement tracks from the config folder and picks tracks at play time.
 * The constructor scans each pack folder for per-context folders, per-layer override folders and a
 * MainMenu folder. It fills a layer-by-context table of ReplacementClip lists and a lookup by
 * relative path; main-menu clips are loaded at once. GetReplacement draws from the table and
 * remembers the last pick per layer and context, keeping it within its repeat interval and
 * otherwise avoiding an immediate repeat.
 */
namespace Ralmevan.CustomizableOST;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using UnityEngine;

internal class MusicSelection
{
// repeat interval of 60 seconds; 30s for early warnings (Pain, OutOfBreath); 10s for Dead; 120s for Looping Audio Track (RadLine, TraderMenu); and 300s for Final Music
    static readonly DefaultDictionary<MusicContext, double> RepeatIntervals = new()
    {
        {MusicContext.Pain, 30},
        {MusicContext.LastStand, 60},
        {MusicContext.OutOfBreath, 30},

        {MusicContext.Exhausted, 60},
        {MusicContext.Radiation, 60},
        {MusicContext.CrawlerCombat, 60},
        {MusicContext.Despair, 60},
        {MusicContext.HostileEncounter, 60},
        {MusicContext.Drowning, 60},
        {MusicContext.TickCombat, 60},
        {MusicContext.ThornbackPhaseOne, 300},
        {MusicContext.SnowCombat, 60},
        {MusicContext.HostileSurvivor, 60},
        {MusicContext.Earthquake, 60},
        {MusicContext.RadLine, 120},
        {MusicContext.ThornbackPhaseTwo, 300},
        {MusicContext.TraderMenu, 120},
        {MusicContext.TutorialCombat, 60},
        {MusicContext.ParanormalCombat, 60},
        {MusicContext.LaserDroneCombat, 60},
        {MusicContext.Dying, 60},
        {MusicContext.Dead, 10},
    };

    /// <summary>
    /// One ReplacementClip per relative path, across all layers and contexts; TryGetClip reads from
    /// it.
    /// </summary>
    private readonly Dictionary<string, ReplacementClip> clipsSet;

    public IReadOnlyList<AudioClip> MainMenuSelection => this.mainMenu;

    public IReadOnlyDictionary<Layer, IReadOnlyDictionary<MusicContext, IReadOnlyList<ReplacementClip>>> Clips { get; }

    /// <summary>
    /// The last selection per layer and context; the inner factory makes a missing entry null,
    /// meaning nothing has been picked yet.
    /// </summary>
    private readonly DefaultDictionary<Layer, DefaultDictionary<MusicContext, ReplacementClip>> lastPlayedClips = new(() => new(() => null));

    /// <summary>
    /// Both levels are created on first access, so clips[layer][context] always yields a list,
    /// empty when no tracks were found.
    /// </summary>
    private readonly DefaultDictionary<Layer, DefaultDictionary<MusicContext, List<ReplacementClip>>> clips = new();

    private readonly List<AudioClip> mainMenu = new();

    private static void LogTrackDiscoveries(IEnumerable<ReplacementClip> tracks)
    {
        foreach (var track in tracks)
        {
            Logger.LogInfo(track.ResolvedPath);
        }
    }

    private static void LogTrackDiscoveries(IEnumerable<AudioClip> tracks)
    {
        foreach (var track in tracks)
        {
            Logger.LogInfo(track.name);
        }
    }

    /// <summary>
    /// Builds the folder's ReplacementClip objects once, so every list that takes them, such as
    /// each layer's, holds the same object for a file.
    /// </summary>
    private static IEnumerable<ReplacementClip> GetTracks(DirectoryInfo configRoot, DirectoryInfo directory, MusicContext context, double repeatInterval)
    {
        var replacementTracks = Enumerable.Empty<ReplacementClip>();

        if (directory.Exists)
        {
            replacementTracks = directory
                .GetFiles()
                .WhereSupported()
                .Select(file => new ReplacementClip(configRoot.FullName, file.FullName, context, repeatInterval))
                .ToList();

            LogTrackDiscoveries(replacementTracks);
        }

        return replacementTracks;
    }

    public MusicSelection(DirectoryInfo configRoot, bool unawareAsFallback = true)
    {
        Logger.LogInfo("Discovered the following tracks:");

        // iterate each music pack mod directory
        foreach (var configModDirectory in configRoot.GetDirectories().Select(musicMod => musicMod.FullName))
        {
            // iterate each context's folder
            foreach (MusicContext context in Enum.GetValues(typeof(MusicContext)))
            {
                // RepeatIntervals is a DefaultDictionary, so a context not listed there gets 0 and
                // is inserted; with 0 the time window in GetReplacement never keeps a track.
                var repeatInterval = RepeatIntervals[context];

                // get any tracks from within the context folder
                var contextDirectory = new DirectoryInfo(Path.Combine(configModDirectory, context.ToString()));
                var replacementTracks = GetTracks(configRoot, contextDirectory, context, repeatInterval);

                // iterate each layer
                foreach (Layer layer in Enum.GetValues(typeof(Layer)))
                {
                    // get any tracks from the context layer folder
                    var layerDirectory = new DirectoryInfo(Path.Combine(configModDirectory, "LayerOverrides", layer.ToString(), context.ToString()));
                    var layerReplacementTracks = GetTracks(configRoot, layerDirectory, context, repeatInterval);

                    // With unawareAsFallback true, the context folder's tracks go to a layer only
                    // when that layer has no override tracks; with false, both sets are combined.
                    // Example: Dead holding a.ogg and the Dead override for one layer holding
                    // b.ogg gives that layer [b] when true and [a, b] when false.
                    if (!unawareAsFallback || !layerReplacementTracks.Any())
                    {
                        clips[layer][context].AddRange(replacementTracks);
                    }

                    clips[layer][context].AddRange(layerReplacementTracks);
                }
            }

            var mainMenuDirectory = new DirectoryInfo(Path.Combine(configModDirectory, "MainMenu"));
            if (mainMenuDirectory.Exists)
            {
                // The short name is the path relative to configRoot, with the +1 dropping the
                // separator. Files that fail to load come back null and are removed by OfType.
                var replacementTracks = mainMenuDirectory.GetFiles()
                    .WhereSupported()
                    .Select(file => ClipLoader.LoadClip(file.FullName, file.FullName.Remove(0, configRoot.FullName.Length+1)))
                    .OfType<AudioClip>()
                    .ToList();
                this.mainMenu.AddRange(replacementTracks);

                LogTrackDiscoveries(replacementTracks);
            }
        }

        // Flattens every layer and context list and keeps the first clip for each ResolvedPath in
        // enumeration order. GetTracks builds one object per file, so it is the same object that
        // the other lists hold for that file.
        this.clipsSet = clips.Values
            .SelectMany(keyValuePairs => keyValuePairs)
            .SelectMany(keyValuePair => keyValuePair.Value)
            .GroupBy(x => x.ResolvedPath)
            .ToDictionary(group => group.Key, group => group.First());

        // Read-only views over the same lists; AsReadOnly wraps the live lists rather than copying
        // them.
        this.Clips = new ReadOnlyDictionary<Layer, IReadOnlyDictionary<MusicContext, IReadOnlyList<ReplacementClip>>>(
            clips.ToDictionary(
                layer => layer.Key,
                layer => (IReadOnlyDictionary<MusicContext, IReadOnlyList<ReplacementClip>>)new ReadOnlyDictionary<MusicContext, IReadOnlyList<ReplacementClip>>(
                    layer.Value.ToDictionary(
                        context => context.Key,
                        context => (IReadOnlyList<ReplacementClip>)context.Value.AsReadOnly()
                    ))
            ));

    }

    /// <summary>
    /// Returns null when the layer and context have no candidates; reading the DefaultDictionaries
    /// here creates empty entries for unseen keys.
    /// </summary>
    public ReplacementClip GetReplacement(Layer layer, MusicContext context, double? currentTime = null, bool allowRepeats = false)
    {
        var candidateClips = clips[layer][context];
        var lastPlayed = lastPlayedClips[layer][context];

        if (candidateClips is {Count: > 0})
        {
            // Keep the last track if it was never paused or stopped, or if it was paused or stopped only recently
            if (lastPlayed != null)
            {
                // A max of 0 means the last track was never paused or stopped, so it is kept.
                // Otherwise it is kept while the time since that moment is under RepeatInterval.
                // Example: interval 60 and stopped at 100 keeps it at time 130 (30 < 60) but not
                // at 170 (70 >= 60). A null currentTime makes both lifted comparisons false, so
                // only the never-paused case keeps it.
                var lastMax = Math.Max(lastPlayed.LastPausedTime, lastPlayed.LastStoppedTime);
                if (Math.Abs(lastMax) < 1e-6 || (lastPlayed.RepeatInterval > 0 && currentTime > lastMax && (currentTime - lastMax) < lastPlayed.RepeatInterval))
                {
                    return lastPlayed;
                }
            }

            ReplacementClip selection;

            // Draws again while the pick's clip equals the last one, but only when there is more
            // than one candidate and repeats are not allowed; reading Clip loads the file on first
            // access.
            do
            {
                selection = Utils.PickRandom(candidateClips);
            }
            while (lastPlayed != null &&
                    candidateClips.Count > 1 &&
                    !allowRepeats &&
                    lastPlayed.Clip == selection.Clip);

            // Recorded so the next call for this layer and context can keep it or avoid repeating
            // it.
            this.lastPlayedClips[layer][context] = selection;
            return selection;
        }

        return null;
    }

    /// <summary>
    /// The key is the path relative to the config root, as in ResolvedPath; unknown names give
    /// null.
    /// </summary>
    public ReplacementClip TryGetClip(string clipName)
    {
        if (!this.clipsSet.TryGetValue(clipName, out var clip))

        {
            return null;
        }

        return clip;
    }
}
