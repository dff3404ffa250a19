/*
 * Turns audio files on disk into Unity AudioClips. WhereSupported filters file listings by
 * extension, and LoadClip maps the extension to a Unity AudioType, reads the file with
 * UnityWebRequestMultimedia and waits for it to finish, returning null on any failure.
 */
namespace Ralmevan.CustomizableOST;

using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

internal static class ClipLoader
{
    /// <summary>
    /// Keys are lower-case extensions with the leading dot, the form that FileInfo.Extension and
    /// Path.GetExtension give after ToLower.
    /// </summary>
    private static readonly IReadOnlyDictionary<string, AudioType> SupportedTypes
        = new Dictionary<string, AudioType>
        {
            { ".ogg", AudioType.OGGVORBIS },
            { ".wav", AudioType.WAV },
            { ".aif", AudioType.AIFF },
            { ".aiff", AudioType.AIFF },
            { ".aac", AudioType.ACC },
            { ".mp3", AudioType.MPEG },
            { ".mpg", AudioType.MPEG },
            { ".mpeg", AudioType.MPEG }
        };

    public static IEnumerable<FileInfo> WhereSupported(this IEnumerable<FileInfo> files)
    {
        // The extension is lowered first, so 'Track.OGG' passes just as 'track.ogg' does.
        return files.Where(file => SupportedTypes.ContainsKey(file.Extension.ToLower()));
    }

    public static AudioClip LoadClip(string fullPath, string shortPath)
    {
        var extension = Path.GetExtension(fullPath).ToLower();

        if (!SupportedTypes.TryGetValue(extension, out var audioType))
        {
            Logger.LogWarning($"Clip '{fullPath}' is not a supported audio file type.");
            return null;
        }

        using var request = UnityWebRequestMultimedia.GetAudioClip(
            uri: fullPath,
            audioType: audioType);

        // The returned async operation is discarded; the loop below polls isDone, so the calling
        // thread blocks until the read succeeds or fails.
        _ = request.SendWebRequest();

        try
        {
            while (!request.isDone);

            if (request.result == UnityWebRequest.Result.Success)
            {
                var data = DownloadHandlerAudioClip.GetContent(request);
                // The clip is named with the caller's short path; ReplacementClip passes its
                // ResolvedPath here.
                data.name = shortPath;
                return data;
            }

            Logger.LogWarning($"Failed to load clip from {fullPath}: {request.error}");
        }
        catch (System.Exception ex)
        {
            Logger.LogError($"Failed to load clip from {fullPath}: {ex.Message}, {ex.StackTrace}");
        }

        return null;
    }
}
