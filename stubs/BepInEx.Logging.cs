/*
 * Stand-in for the BepInEx log source: each message is one line on standard output with its level
 * and the source's name.
 */
namespace BepInEx.Logging;

using System;

public class ManualLogSource
{
    private readonly string sourceName;

    public ManualLogSource(string sourceName)
    {
        this.sourceName = sourceName;
    }

    public void LogDebug(object data) => this.Log("Debug", data);

    public void LogInfo(object data) => this.Log("Info", data);

    public void LogWarning(object data) => this.Log("Warning", data);

    public void LogError(object data) => this.Log("Error", data);

    private void Log(string level, object data)
    {
        Console.WriteLine($"[{level}:{this.sourceName}] {data}");
    }
}
