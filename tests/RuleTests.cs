/*
 * The rules under the jobs: how MusicSelection combines override and context folders and picks a
 * track, and DefaultDictionary's insert on read.
 */
namespace Ralmevan.CustomizableOST;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using static PluginFixture;

/// <summary>
/// RuleTests is outside the shared collection: it builds its own MusicSelection over a temporary
/// folder that Dispose deletes.
/// </summary>
public sealed class RuleTests : IDisposable
{
    private readonly DirectoryInfo root = Directory.CreateTempSubdirectory("customizable-ost-rules-");

    public void Dispose()
    {
        this.root.Delete(true);
    }

    [Fact]
    public void LayerOverridesReplaceTheContextFolderOnlyWhenUnawareTracksAreAFallback()
    {
        // A base Dead track and a Wasteland override for Dead are written to the pack.
        WriteFiles(Path.Combine(this.root.FullName, "Pack"), "Dead/a.ogg", "LayerOverrides/Wasteland/Dead/b.ogg");
        string[] Tracks(bool unawareAsFallback, Layer layer) =>
            new MusicSelection(this.root, unawareAsFallback).Clips[layer][MusicContext.Dead].Select(clip => clip.ResolvedPath).ToArray();

        // With unaware tracks as fallback, Wasteland gets only its override and GravelLands only
        // the base track; without it, Wasteland gets both, base first.
        Assert.Equal(new[] { Track("LayerOverrides/Wasteland/Dead/b.ogg") }, Tracks(true, Layer.Wasteland));
        Assert.Equal(new[] { Track("Dead/a.ogg") }, Tracks(true, Layer.GravelLands));
        Assert.Equal(new[] { Track("Dead/a.ogg"), Track("LayerOverrides/Wasteland/Dead/b.ogg") }, Tracks(false, Layer.Wasteland));
    }

    [Fact]
    public void GetReplacementKeepsANeverPausedTrackAndOtherwiseNeverRepeatsIt()
    {
        WriteFiles(Path.Combine(this.root.FullName, "Pack"), "Dead/a.ogg", "Dead/b.ogg");
        var selection = new MusicSelection(this.root);

        // While LastStoppedTime is unset, the same track object comes back at times 2 to 21.
        var last = selection.GetReplacement(Layer.GravelLands, MusicContext.Dead, 1);
        Assert.All(Enumerable.Range(2, 20), time => Assert.Same(last, selection.GetReplacement(Layer.GravelLands, MusicContext.Dead, time)));

        for (var time = 100; time <= 2000; time += 100)
        {
            // Each round stops the track at time and asks 50 s later; with two tracks the picks
            // must alternate paths.
            last.LastStoppedTime = time;
            var next = selection.GetReplacement(Layer.GravelLands, MusicContext.Dead, time + 50);
            Assert.NotEqual(last.ResolvedPath, next.ResolvedPath);
            last = next;
        }
    }

    [Fact]
    public void DefaultDictionaryInsertsAFreshValueOnRead()
    {
        var lists = new DefaultDictionary<string, List<int>>();

        // Reading a missing key inserts a fresh list, so the Add persists.
        lists["a"].Add(1);

        Assert.Equal(new[] { 1 }, lists["a"]);
        Assert.Empty(lists["b"]);
        // Reading "b" also inserted an entry, which gives a count of two.
        Assert.Equal(2, lists.Count);
    }
}
