/*
 * Harmony prefixes on AudioSource playback methods that forward each call, with TimeKeeper's
 * current time, to ReplacementManager before the game's own method runs.
 */
using System;
using HarmonyLib;
using UnityEngine;

namespace Ralmevan.CustomizableOST;

internal static class AudioSourcePatches
{
    /// <summary>
    /// The empty type array selects only the parameterless Play overload.
    /// </summary>
    [HarmonyPatch(typeof(AudioSource), nameof(AudioSource.Play), new Type[] { })]
    public static class PlayPatch
    {
        [HarmonyPrefix]
        public static void Prefix(AudioSource __instance)
        {
            ReplacementManager.OnPlay(__instance, TimeKeeper.Current);
        }
    }

    /// <summary>
    /// Only the single-clip PlayOneShot overload is patched.
    /// </summary>
    [HarmonyPatch(typeof(AudioSource), nameof(AudioSource.PlayOneShot), new Type[]
    {
        typeof(AudioClip)
    })]
    public static class PlayOneShotPatch
    {
        [HarmonyPrefix]
        public static void Prefix(AudioSource __instance, ref AudioClip clip)
        {
            ReplacementManager.OnPlayOneShot(ref clip, TimeKeeper.Current);
        }
    }

    [HarmonyPatch(typeof(AudioSource), nameof(AudioSource.Pause), new Type[] { })]
    public static class PausePatch
    {
        [HarmonyPrefix]
        public static void Prefix(AudioSource __instance)
        {
            ReplacementManager.OnPause(__instance, TimeKeeper.Current);
        }
    }

    [HarmonyPatch(typeof(AudioSource), nameof(AudioSource.Stop), new Type[] { })]
    public static class StopPatch
    {
        [HarmonyPrefix]
        public static void Prefix(AudioSource __instance)
        {
            ReplacementManager.OnStop(__instance, TimeKeeper.Current);
        }
    }
}
