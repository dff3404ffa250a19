/*
 * Forwards log messages to the BepInEx log source that the plugin hands over at startup.
 */
namespace Ralmevan.CustomizableOST;

using BepInEx.Logging;

internal static class Logger
{
    /// <summary>
    /// Stays null until Initialize runs, and every method checks it with ?., so messages sent
    /// before that are silently dropped.
    /// </summary>
    private static ManualLogSource instance;

    public static void Initialize(ManualLogSource logger)
    {
        instance = logger;
    }

    public static void LogDebug(string message)
    {
        instance?.LogDebug(message);
    }

    public static void LogInfo(string message)
    {
        instance?.LogInfo(message);
    }

    public static void LogWarning(string message)
    {
        instance?.LogWarning(message);
    }

    public static void LogError(string message)
    {
        instance?.LogError(message);
    }
}
