/*
 * After the game's console starts, a Harmony postfix writes the mod's version line to it.
 */
namespace Ralmevan.CustomizableOST;

using HarmonyLib;

[HarmonyPatch(typeof(ConsoleScript), "Start")]
internal static class ConsoleScriptPatch
{
    [HarmonyPostfix]
    private static void PostFix()
    {
        ConsoleScript.instance.LogToConsole($"Loaded CustomizableOST (v{Plugin.ModVersion})");
    }
}
