/*
 * Re-selects the layer's replacements just before world generation finishes, reading the world's
 * biome depth at that moment.
 */
using HarmonyLib;

namespace Ralmevan.CustomizableOST;

internal static class WorldGenerationPatches
{
    [HarmonyPatch(typeof(WorldGeneration), "FinishWorldGeneration")]
    internal static class FinishWorldGenerationPatch
    {
        [HarmonyPrefix]
        private static void Prefix()
        {
            ReplacementManager.SetLayerSelection();
        }
    }
}
