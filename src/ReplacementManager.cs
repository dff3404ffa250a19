/*
 * Keeps the mod's replacement state and applies it to the game's music manager, main menu and
 * audio sources. Initialize builds the selection from the config folder, and
 * SetMusicManagerInstance captures the manager along with its original clips. SetLayerSelection
 * then reads the world's layer and writes replacements into the manager's fields. The audio
 * patches call OnPlay, OnPause and OnStop with TimeKeeper's clock, so each known clip records when
 * it last played, paused or stopped, and OnPlay and OnPlayOneShot pick fresh replacements while
 * _layer is set. All state is static, so only one world and one manager are tracked at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BepInEx.Logging;
using UnityEngine;

namespace Ralmevan.CustomizableOST;

internal static class ReplacementManager
{
    /// <summary>
    /// Set by Initialize; SetLayerSelection refuses to run while it is null.
    /// </summary>
    private static DirectoryInfo? _configRoot = null;
    
    private static MusicManager? _musicManager = null;
    /// <summary>
    /// Taken from the manager when it is captured, before SetLayerSelection writes any replacement,
    /// so later layer changes can put its clips back.
    /// </summary>
    private static MusicManagerOriginals? _musicManagerOriginals = null;
    private static MusicSelection? _selection = null;
    
    /// <summary>
    /// Current layer; null until a supported layer is chosen, and while it is null OnPlay and
    /// OnPlayOneShot replace nothing.
    /// </summary>
    private static Layer? _layer = null;

    /// <summary>
    /// Writes one replacement into the manager: Dying and Dead have their own clip fields, and any
    /// other context is used as an index into droneSources. A context whose value is not an index
    /// from zero below droneSources.Count changes nothing, so Environment and the one-shot contexts,
    /// which are negative, pass through without effect.
    /// </summary>
    private static void ReplaceClip(MusicContext context, ReplacementClip? replacementClip)
    {
        if (
            _musicManager != null &&
            _selection != null &&
            _layer.HasValue &&
            replacementClip != null && 
            replacementClip.Clip != null)
        {
            int sourceIndex = (int)context;
            Logger.LogInfo(
                $"Replacing clip for {context} with {replacementClip.Clip.name} (drone source {sourceIndex}).");
            switch (context)
            {
                case MusicContext.Dying:
                    _musicManager.dyingClip = replacementClip.Clip;
                    break;
                case MusicContext.Dead:
                    _musicManager.deadClip = replacementClip.Clip;
                    break;
                default:
                    if (sourceIndex >= 0 && sourceIndex < _musicManager.droneSources.Count)
                    {
                        _musicManager.droneSources[sourceIndex].clip = replacementClip.Clip;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Runs before an AudioSource plays. If its clip is a known replacement, the play time is
    /// recorded and the paused and stopped times are pulled back so neither is later than it; for
    /// example, a pause time of 300 becomes 120 when playing at 120. A new replacement for the same
    /// context is then written into the manager, and since this runs before Play, a drone source
    /// being started picks up the new clip at once.
    /// </summary>
    public static void OnPlay(AudioSource source, double currentTime)
    {
        if (source.clip != null)
        {
            ReplacementClip? maybeClip = _selection?.TryGetClip(source.clip.name);
            if (maybeClip != null && _layer != null)
            {
                Logger.LogDebug("Playing audio clip: " + maybeClip.ResolvedPath);
                maybeClip.LastPlayedTime = currentTime;
                if (currentTime < maybeClip.LastPausedTime)
                {
                    maybeClip.LastPausedTime = currentTime;
                }
                if (currentTime < maybeClip.LastStoppedTime)
                {
                    maybeClip.LastStoppedTime = currentTime;
                }
                
                ReplacementClip? maybeReplacement =
                    _selection?.GetReplacement(
                        _layer.Value, maybeClip.Context, currentTime);
                if (maybeReplacement != null)
                {
                    ReplaceClip(maybeClip.Context, maybeReplacement);
                }
            }
        }
    }

    /// <summary>
    /// Keys are matched as substrings of the clip name, so any name containing one of them counts.
    /// </summary>
    private static readonly Dictionary<string, MusicContext> _oneShots = new()
    {
        { "thornbackDefeat", MusicContext.ThornbackDefeat },
        { "levelup", MusicContext.LevelUp }
    };
    
    public static void OnPlayOneShot(ref AudioClip clip, double currentTime)
    {
        string clipName = clip.name;
        // Takes the first matching entry, or null when no key occurs; for example, a clip named
        // "levelup2" gives LevelUp.
        MusicContext? context = (from clipNameAndContext in _oneShots where clipName.Contains(clipNameAndContext.Key) select (MusicContext?)clipNameAndContext.Value).FirstOrDefault();
        if (context != null && _selection != null && _layer != null)
        {
            ReplacementClip? maybeReplacement = _selection.GetReplacement(
                _layer.Value, context.Value, currentTime);
            if (maybeReplacement != null && maybeReplacement.Clip != null)
            {
                // Because clip is passed by reference from the prefix, the game's PlayOneShot
                // plays this clip instead.
                clip = maybeReplacement.Clip;
            }
        }
    }

    /// <summary>
    /// Records the pause time for a known clip; unlike OnPlay, it does not need a layer.
    /// </summary>
    public static void OnPause(AudioSource source, double currentTime)
    {
        if (source.clip != null)
        {
            ReplacementClip? maybeClip = _selection?.TryGetClip(source.clip.name);
            if (maybeClip != null)
            {
                Logger.LogDebug("Pausing audio clip: " + maybeClip.ResolvedPath);
                maybeClip.LastPausedTime = currentTime;
            }
        }
    }

    /// <summary>
    /// Works like OnPause but records the stop time, which OnPlay later pulls back if it lies ahead
    /// of the next play.
    /// </summary>
    public static void OnStop(AudioSource source, double currentTime)
    {
        if (source.clip != null)
        {
            ReplacementClip? maybeClip = _selection?.TryGetClip(source.clip.name);
            if (maybeClip != null)
            {
                Logger.LogDebug("Stopping audio clip: " + maybeClip.ResolvedPath);
                maybeClip.LastStoppedTime = currentTime;
            }
        }
    }
    
    /// <summary>
    /// Must run before SetLayerSelection, which logs an error and returns while the root is unset.
    /// </summary>
    public static void Initialize(DirectoryInfo root)
    {
        _configRoot = root;
        _selection = new MusicSelection(_configRoot, true);
    }
    
    /// <summary>
    /// Called from the manager's Start postfix; the originals are captured here, before any
    /// replacement is applied to this manager.
    /// </summary>
    public static void SetMusicManagerInstance(MusicManager musicManager)
    {
        _musicManager = musicManager;
        _musicManagerOriginals = new MusicManagerOriginals(_musicManager);
    }

    /// <summary>
    /// Non-null only between ReplaceMainMenu and RestoreMainMenu.
    /// </summary>
    private static List<AudioClip>? _menuOriginals = null;
        
    public static void ReplaceMainMenu(PreRunScript preRunScript)
    {
        if (_selection != null && _selection.MainMenuSelection.Any())
        {
            // Copies the game's list so RestoreMainMenu can put it back; nothing changes when no
            // menu replacement exists.
            _menuOriginals = preRunScript.menuSongs.ToList();
            preRunScript.menuSongs = 
                _selection.MainMenuSelection.ToList();
        }
    }
    
    public static void RestoreMainMenu(PreRunScript preRunScript)
    {
        if (_menuOriginals != null)
        {
            preRunScript.menuSongs = _menuOriginals.ToList();
            // Cleared so a second call leaves the menu untouched.
            _menuOriginals = null;
        }
    }

    /// <summary>
    /// Reads the world's biome depth, maps it to a Layer and rewrites the manager for it. It runs
    /// after world generation and again when the manager starts, and it needs both the config root
    /// and the manager.
    /// </summary>
    public static void SetLayerSelection()
    {
        if (_configRoot == null)
        {
            Logger.LogError(
                "Config root is not initialized. Cannot load replacements.");
            return;
        }
        
        if (_musicManager == null)
        {
            Logger.LogError(
                "MusicManager instance is not initialized. Cannot load replacements.");
            return;
        }

        // Get current layer.
        int depth = WorldGeneration.world.biomeDepth;
        // Depth maps directly onto Layer; for example, 3 becomes Wasteland.
        Layer layerValue = (Layer)depth;
        if (WorldGeneration.world.biomeOverride ==
            WorldGeneration.OverrideSceneType.Tutorial)
        {
            // The actual biome depth for the tutorial scene remains 0, so
            // we need to change it.
            layerValue = Layer.Tutorial;
            // The int stays 0 so that biomeMusic is indexed at its first entry for the tutorial.
            depth = 0;
        }
        
        // Depths outside the enum, such as 11, leave no layer selected, so the playback hooks stop
        // replacing.
        if (!Enum.IsDefined(typeof(Layer), layerValue))
        {
            Logger.LogWarning(
                $"Unrecognized/unsupported biome layer value {depth}.");
            _layer = null;
            return;
        }

        Logger.LogInfo($"Loading replacements for '{layerValue}' layer.");
        
        // Puts back the captured clips first, so a context without a replacement on this layer
        // does not keep the previous layer's clip.
        _musicManagerOriginals?.RestoreOriginals(_musicManager);
        _layer = layerValue;

        // Replace all available clips but the environment ones.
        foreach (MusicContext context in Enum.GetValues(typeof(MusicContext)))
        {
            ReplacementClip? maybeReplacement = _selection?.GetReplacement(
                _layer.Value, context);
            if (maybeReplacement != null)
            {
                ReplaceClip(context, maybeReplacement);
            }
        }
        
        // Replace environment musics.
        IReadOnlyList<ReplacementClip>? environments = 
            _selection?.Clips[_layer.Value][MusicContext.Environment];
        if (environments != null && environments.Any(replacement => replacement.Clip != null))
        {
            Logger.LogInfo(
                $"Replacing environment music for '{layerValue}' layer.");
            // Environment songs replace the whole song array for this depth, one entry per
            // replacement that loads.
            _musicManager.biomeMusic[depth].songs =
                environments
                    .Select(replacement => replacement.Clip)
                    .OfType<AudioClip>()
                    .ToArray();
        }
    }
}
