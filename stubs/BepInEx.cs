/*
 * Stand-in for the BepInEx loader's plugin base class, plugin info and plugin attribute. The host
 * that plays the loader creates the plugin, sets Info.Location to the installed DLL's path and
 * calls Awake; the plugin's log source is named after its BepInPlugin attribute.
 */
namespace BepInEx;

using System;
using System.Reflection;
using BepInEx.Logging;
using UnityEngine;

[AttributeUsage(AttributeTargets.Class)]
public class BepInPlugin : Attribute
{
    public BepInPlugin(string GUID, string Name, string Version)
    {
        this.Name = Name;
    }

    public string Name { get; }
}

public class PluginInfo
{
    public string Location { get; set; }
}

public abstract class BaseUnityPlugin : MonoBehaviour
{
    protected BaseUnityPlugin()
    {
        this.Logger = new ManualLogSource(this.GetType().GetCustomAttribute<BepInPlugin>()?.Name ?? this.GetType().Name);
    }

    public ManualLogSource Logger { get; }

    public PluginInfo Info { get; } = new();
}
