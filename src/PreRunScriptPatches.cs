/*
 * Swaps in the configured main-menu songs as a prefix, so the menu script's Start sees the
 * replaced list.
 */
using BepInEx.Logging;
using HarmonyLib;

namespace Ralmevan.CustomizableOST;

internal static class PreRunScriptPatches
{
    [HarmonyPatch(typeof(PreRunScript), "Start")]
    internal static class StartPatch
    {
        [HarmonyPrefix]
        private static void Prefix(
            PreRunScript __instance)
        {
            ReplacementManager.ReplaceMainMenu(__instance);
        }
    }
}
