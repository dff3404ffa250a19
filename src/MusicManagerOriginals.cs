/*
 * Captures the game's music setup from a MusicManager: the dying and dead clips, one clip per
 * drone source and a copy of each biome's song list. RestoreOriginals writes those values back
 * into a MusicManager.
 */
namespace Ralmevan.CustomizableOST;

using System.Linq;
using System.Collections.Generic;
using UnityEngine;

internal class MusicManagerOriginals
{
    private readonly AudioClip dyingClip;
    private readonly AudioClip deadClip;

    private readonly List<AudioClip> drones;

    private readonly List<List<AudioClip>> biomeMusic;

    public MusicManagerOriginals(MusicManager musicManager)
    {
        this.dyingClip = musicManager.dyingClip;
        this.deadClip = musicManager.deadClip;

        // One entry per drone source, in source order, so RestoreOriginals can pair them back up
        // by index.
        this.drones = musicManager.droneSources.Select(source => source.clip).ToList();

        // ToList copies each songs array, so later replacement of a biome's array does not change
        // what is kept here.
        this.biomeMusic = musicManager.biomeMusic
            .Select(list => list.songs.ToList())
            .ToList();
    }

    public void RestoreOriginals(MusicManager musicManager)
    {
        musicManager.dyingClip = this.dyingClip;
        musicManager.deadClip = this.deadClip;


        // Restores by position: drone source i and biome entry i get the clip or songs captured at
        // the same index.
        for (var i = 0; i < musicManager.droneSources.Count; i++)
        {
            musicManager.droneSources[i].clip = this.drones[i];
        }

        for (var i = 0; i < musicManager.biomeMusic.Count(); i++)
        {
            // ToArray gives each biome a fresh array, so edits to the restored array do not reach
            // the stored list.
            musicManager.biomeMusic[i].songs = this.biomeMusic[i].ToArray();
        }

        Logger.LogInfo("Restored original game tracks.");
    }
}
