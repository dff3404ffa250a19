/*
 * Jobs 3 to 10: the game's objects run their patched methods and the plugin changes what they
 * hold or play. A clip's name is its path in the config folder.
 */
namespace Ralmevan.CustomizableOST;

using System.Linq;
using UnityEngine;
using Xunit;
using static PluginFixture;

/// <summary>
/// The "Plugin" collection shares one PluginFixture, so these tests run one at a time against the
/// single plugin that loaded the fixture's pack.
/// </summary>
[Collection("Plugin")]
public class GameTests
{
    [Fact]
    public void ConsoleStartShowsTheVersionLine()
    {
        Assert.Contains("Loaded CustomizableOST (v1.0.0)", Capture(() => new ConsoleScript().Start()));
    }

    [Fact]
    public void MainMenuStartTakesThePacksSongs()
    {
        // The menu starts with one game clip; the assertion below shows it is replaced by the
        // pack's only MainMenu track, not kept beside it.
        var menu = new PreRunScript();
        menu.menuSongs.Add(GameHost.Clip("game:menu"));

        menu.Start();

        Assert.Equal(new[] { Track("MainMenu/menu.ogg") }, menu.menuSongs.Select(clip => clip.name));
    }

    [Fact]
    public void MusicManagerStartWritesTheLayersTracksWithOverridesFirst()
    {
        // StartMusic sets a world at depth 3 before the patched Start runs, so the depth-3 layer
        // (Wasteland, by the override path below) decides which folders apply.
        var manager = StartMusic(3);

        // Pain holds a.ogg and b.OGG, and notes.txt is skipped, so only the folder prefix can be
        // checked for a random pick; drone 1 has no pack folder and keeps the game's clip.
        Assert.StartsWith(Track("Pain/"), manager.droneSources[0].clip.name);
        Assert.Equal("game:drone1", manager.droneSources[1].clip.name);
        // Dying has both Dying/a.ogg and a Wasteland override, and the override wins; Environment
        // goes only to biomeMusic[3], the entry for the current depth.
        Assert.Equal(Track("LayerOverrides/Wasteland/Dying/override.ogg"), manager.dyingClip.name);
        Assert.Equal(Track("Dead/a.wav"), manager.deadClip.name);
        Assert.Equal(Track("Environment/a.mp3"), manager.biomeMusic[3].songs.Single().name);
    }

    [Fact]
    public void WorldGenerationRestoresTheOriginalsThenWritesTheNewLayer()
    {
        var manager = StartMusic(3);

        // A new world at depth 4 puts the game's clip back in entry 3, writes the pack track into
        // entry 4, and drops the Wasteland Dying override for Dying/a.ogg.
        GameHost.FinishWorld(new WorldGeneration { biomeDepth = 4 });
        Assert.Equal("game:biome3", manager.biomeMusic[3].songs.Single().name);
        Assert.Equal(Track("Environment/a.mp3"), manager.biomeMusic[4].songs.Single().name);
        Assert.Equal(Track("Dying/a.ogg"), manager.dyingClip.name);

        GameHost.FinishWorld(new WorldGeneration { biomeOverride = WorldGeneration.OverrideSceneType.Tutorial });
        // The tutorial world has no depth set and writes its override into entry 0.
        Assert.Equal(Track("LayerOverrides/Tutorial/Environment/tutorial.ogg"), manager.biomeMusic[0].songs.Single().name);

        var output = Capture(() =>
        {
            // Depth 11 is past the eleven biome entries (0 to 10), so a warning is logged, and a
            // later one-shot still prints its clip unchanged.
            GameHost.FinishWorld(new WorldGeneration { biomeDepth = 11 });
            new AudioSource().PlayOneShot(GameHost.Clip("levelup"));
        });
        Assert.Contains("[Warning:CustomizableOST] Unrecognized/unsupported biome layer value 11.", output);
        Assert.Contains("AudioSource.PlayOneShot: levelup\n", output);
    }

    [Fact]
    public void MusicManagerUpdateAdvancesTheClockAndANonFiniteClockRestarts()
    {
        // Each Update adds that frame's unscaledDeltaTime to the clock: 0.5 s here gives before +
        // 0.5.
        var before = TimeKeeper.Current;

        GameHost.Update(GameHost.NewMusicManager(), 0.5f);
        Assert.Equal(before + 0.5, TimeKeeper.Current);

        // After infinity the clock is not finite, so the next delta of 2 starts it again from zero
        // and reads exactly 2.
        TimeKeeper.AddDelta(double.PositiveInfinity);
        TimeKeeper.AddDelta(2);
        Assert.Equal(2, TimeKeeper.Current);
    }

    [Fact]
    public void PlayRotatesAPausedOrStoppedTrackOnlyAfterItsRepeatInterval()
    {
        // Pain is drone source 0 with a 30 s interval; Wasteland is not the first layer.
        var manager = StartMusic(3);
        // Play one second in picks the first Pain track.
        var source = manager.droneSources[0];
        GameHost.Update(manager, 1);
        source.Play();
        var first = source.clip.name;

        // After a pause, 40 s is past the 30 s interval, so Play picks the other track.
        source.Pause();
        GameHost.Update(manager, 40);
        source.Play();
        var second = source.clip.name;
        Assert.NotEqual(first, second);

        // Of Pain's two tracks, the one just played is excluded, so the next pick returns to the
        // first.
        source.Stop();
        GameHost.Update(manager, 40);
        source.Play();
        Assert.Equal(first, source.clip.name);

        source.Stop();
        // Only 5 s after the stop is inside the interval, so the first track stays.
        GameHost.Update(manager, 5);
        source.Play();
        Assert.Equal(first, source.clip.name);
    }

    [Fact]
    public void PlayOneShotOfALevelUpClipPlaysThePacksTrack()
    {
        StartMusic(0);
        var source = new AudioSource();

        var output = Capture(() =>
        {
            // sfx_levelup is swapped for the pack's LevelUp track; footstep has no match and
            // prints its own name.
            source.PlayOneShot(GameHost.Clip("sfx_levelup"));
            source.PlayOneShot(GameHost.Clip("footstep"));
        });

        Assert.Contains($"AudioSource.PlayOneShot: {Track("LevelUp/levelup.ogg")}\n", output);
        Assert.Contains("AudioSource.PlayOneShot: footstep\n", output);
    }
}
