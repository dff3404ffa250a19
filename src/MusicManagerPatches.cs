/*
 * Hooks the game's music manager: its Start hands the instance to ReplacementManager and applies
 * the current layer, and its Update advances TimeKeeper.
 */
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;

namespace Ralmevan.CustomizableOST;

internal static class MusicManagerPatches
{
    [HarmonyPatch(typeof(MusicManager), "Start")]
    internal static class StartPatch
    {
        [HarmonyPostfix]
        private static void Postfix(MusicManager __instance)
        {
            Logger.LogInfo(
                "Music manager start called. Current layer is " +
                $"{WorldGeneration.world.biomeDepth}.");
            // The instance must be set first, or SetLayerSelection logs an error and returns.
            ReplacementManager.SetMusicManagerInstance(__instance);
            ReplacementManager.SetLayerSelection();
        }
    }

    [HarmonyPatch(typeof(MusicManager), "Update")]
    internal static class UpdatePatch
    {
        [HarmonyPrefix]
        private static void Prefix()
        {
            // The unscaled delta keeps the clock running while the time scale is zero.
            TimeKeeper.AddDelta(Time.unscaledDeltaTime);
        }
    }
}
