/*
 * Constant identity strings for the plugin: its identifier, display name and version.
 */
namespace Ralmevan.CustomizableOST;

public static class MyPluginInfo
{
    public const string PLUGIN_GUID =
        "CustomizableOST";

    public const string PLUGIN_NAME =
        "A mod for Casualties Unknown that allows customizing the soundtrack.";

    public const string PLUGIN_VERSION =
        "1.0.0";
}
