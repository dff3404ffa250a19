/*
 * The BepInEx plugin entry point. Awake connects the mod's Logger to BepInEx, works out the
 * BepInEx folder from the plugin DLL's location and stops if the layout is unexpected. Otherwise
 * it creates the config folder and a template pack, initialises ReplacementManager from that
 * folder and applies the Harmony patches. Any exception during setup is logged, and the game then
 * runs without the mod.
 */
namespace Ralmevan.CustomizableOST;

using System;
using BepInEx;
using HarmonyLib;
using System.IO;

[BepInPlugin(ModGUID, ModName, ModVersion)]
public class Plugin : BaseUnityPlugin
{
    public static Plugin Instance { get; private set; }

    public const string ModGUID = "com.Ralmevan.CustomizableOST";
    public const string ModName = "CustomizableOST";
    public const string ModVersion = "1.0.0";

    /// <summary>
    /// The Harmony instance is keyed by the mod GUID; PatchAll in Awake applies every patch class
    /// in the assembly through it.
    /// </summary>
    private readonly Harmony _harmony = new(ModGUID);

    public Plugin()
    {
    }

    /// <summary>
    /// Creates the folder layout that MusicSelection reads: one folder per context,
    /// LayerOverrides/&lt;layer&gt;/&lt;context&gt;, and MainMenu. CreateDirectory leaves existing
    /// folders alone, so this can run on every start. The template sits inside configRoot and is
    /// scanned like any other pack, but empty folders add no tracks.
    /// </summary>
    private static void MakeTemplateModDirectories(DirectoryInfo configRoot)
    {
        var modDirectory = Path.Combine(configRoot.FullName, "Template_Custom_Soundtrack_Mod");
        var layerDirectory = Path.Combine(modDirectory, "LayerOverrides");

        foreach (MusicContext context in Enum.GetValues(typeof(MusicContext)))
        {
            Directory.CreateDirectory(Path.Combine(modDirectory, context.ToString()));

            foreach (Layer layer in Enum.GetValues(typeof(Layer)))
            {
                Directory.CreateDirectory(Path.Combine(layerDirectory, layer.ToString(), context.ToString()));
            }
        }

        Directory.CreateDirectory(Path.Combine(modDirectory, "MainMenu"));
    }

    public void Awake()
    {
        // Runs first so that later messages are not dropped by Logger's null checks.
        Ralmevan.CustomizableOST.Logger.Initialize(base.Logger);

        Instance = this;

        Ralmevan.CustomizableOST.Logger.LogInfo("CustomizableOST is discovering OST replacements.");

        // For BepInEx/plugins/CustomizableOST/CustomizableOST.dll, the DLL's directory is
        // CustomizableOST, its parent is plugins and the next parent is BepInEx.
        var gameRootDir = new DirectoryInfo(Path.GetDirectoryName(Info.Location)).Parent.Parent;

        // The name check ignores case; any other layout returns here before any folders are
        // created or patches applied.
        if (gameRootDir.Name.ToLower() != "bepinex")
        {
            Ralmevan.CustomizableOST.Logger.LogError($"Unexpected BepInEx root directory: {gameRootDir.FullName}. CustomizableOST must be installed as 'Casualties Unknown/BepInEx/plugins/CustomizableOST/CustomizableOST.dll'.");
            return;
        }

        try
        {
            var configRoot = new DirectoryInfo(Path.Combine(gameRootDir.FullName, "config", Plugin.ModName));
            Directory.CreateDirectory(configRoot.FullName);
            MakeTemplateModDirectories(configRoot);

            // If Initialize throws, PatchAll is never reached, so the game stays unpatched and the
            // catch logs the error.
            ReplacementManager.Initialize(configRoot);
            _harmony.PatchAll();

            Ralmevan.CustomizableOST.Logger.LogInfo($"Plugin '{ModName}' is loaded!");
        }
        catch (Exception ex)
        {
            Ralmevan.CustomizableOST.Logger.LogError($"Failed to initialize {ModName}: {ex.Message}\n{ex.StackTrace}");
        }
    }
}
