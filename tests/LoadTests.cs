/*
 * Jobs 1 and 2: loading the plugin from its install folder, and turning pack files into clips.
 */
namespace Ralmevan.CustomizableOST;

using System.IO;
using System.Linq;
using HarmonyLib;
using UnityEngine;
using Xunit;
using static PluginFixture;

[Collection("Plugin")]
public class LoadTests
{
    /// <summary>
    /// The injected fixture gives the temporary root, the config folder and what the single Awake
    /// printed.
    /// </summary>
    private readonly PluginFixture fixture;

    public LoadTests(PluginFixture fixture)
    {
        this.fixture = fixture;
    }

    /// <summary>
    /// Harmony's patch info is process-wide, so every load's patches on AudioSource.Play show up
    /// here.
    /// </summary>
    private static Patches PlayPatches => Harmony.GetPatchInfo(AccessTools.Method(typeof(AudioSource), nameof(AudioSource.Play)));

    [Fact]
    public void AwakeCreatesTheTemplateDiscoversThePackAndPatchesTheGame()
    {
        // Awake writes a template folder beside the pack, with context and override subfolders.
        var template = Path.Combine(this.fixture.ConfigRoot, "Template_Custom_Soundtrack_Mod");
        Assert.True(Directory.Exists(Path.Combine(template, "LaserDroneCombat")));
        Assert.True(Directory.Exists(Path.Combine(template, "LayerOverrides", "Tutorial", "LevelUp")));
        Assert.True(Directory.Exists(Path.Combine(template, "MainMenu")));

        // Each discovered track is logged by its config path, b.OGG included despite its
        // upper-case extension, and ModGUID appears among Play's patch owners.
        Assert.Contains($"[Info:CustomizableOST] {Track("Pain/b.OGG")}", this.fixture.AwakeOutput);
        Assert.Contains($"[Info:CustomizableOST] {Track("MainMenu/menu.ogg")}", this.fixture.AwakeOutput);
        Assert.Contains("[Info:CustomizableOST] Plugin 'CustomizableOST' is loaded!", this.fixture.AwakeOutput);
        Assert.Contains(Plugin.ModGUID, PlayPatches.Owners);
    }

    [Fact]
    public void AwakeOutsideBepInExPluginsLogsAnErrorAndPatchesNothing()
    {
        // The prefix count is taken first so this second load can be shown to add none.
        var prefixes = PlayPatches.Prefixes.Count;

        // From Root/mods/CustomizableOST/CustomizableOST.dll the root, three folders up, is Root
        // itself, and no BepInEx folder matches.
        var output = Capture(() => GameHost.LoadPlugin(Path.Combine(this.fixture.Root, "mods", "CustomizableOST", "CustomizableOST.dll")));

        Assert.Contains($"[Error:CustomizableOST] Unexpected BepInEx root directory: {this.fixture.Root}.", output);
        Assert.Equal(prefixes, PlayPatches.Prefixes.Count);
        // The failed load creates no config folder under that root.
        Assert.False(Directory.Exists(Path.Combine(this.fixture.Root, "config")));
    }

    [Fact]
    public void ClipLoaderTakesListedExtensionsInAnyCaseAndGivesNoClipForAFileItCannotRead()
    {
        var folder = Path.Combine(this.fixture.Root, "clips");
        WriteFiles(folder, "a.OGG", "b.Wav", "c.txt", "d");

        // c.txt and the extensionless d are dropped; names are sorted because GetFiles has no
        // fixed order.
        Assert.Equal(new[] { "a.OGG", "b.Wav" }, new DirectoryInfo(folder).GetFiles().WhereSupported().Select(file => file.Name).OrderBy(name => name));
        // The clip is named by the second argument, not by the file path.
        Assert.Equal("Pack/a.OGG", ClipLoader.LoadClip(Path.Combine(folder, "a.OGG"), "Pack/a.OGG").name);

        AudioClip unsupported = null, missing = null;
        var output = Capture(() =>
        {
            // A file with an unsupported extension and a missing file both give null, each with
            // its own warning.
            unsupported = ClipLoader.LoadClip(Path.Combine(folder, "c.txt"), "c.txt");
            missing = ClipLoader.LoadClip(Path.Combine(folder, "gone.ogg"), "gone.ogg");
        });

        Assert.Null(unsupported);
        Assert.Null(missing);
        Assert.Contains("[Warning:CustomizableOST] Clip '", output);
        Assert.Contains($"[Warning:CustomizableOST] Failed to load clip from {Path.Combine(folder, "gone.ogg")}: ", output);
    }
}
