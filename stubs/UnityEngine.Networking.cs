/*
 * Stand-in for Unity's web request classes as the plugin uses them to load an audio file. The
 * request really reads the file at its path when it is sent and finishes at once; a file that
 * cannot be read ends in an error with its text. The bytes are not decoded: a clip is only named.
 */
namespace UnityEngine.Networking;

using System;
using System.IO;

public class UnityWebRequestAsyncOperation
{
}

public class UnityWebRequest : IDisposable
{
    public enum Result
    {
        InProgress,
        Success,
        ConnectionError
    }

    private readonly string path;

    internal AudioClip clip;

    internal UnityWebRequest(string path)
    {
        this.path = path;
    }

    public bool isDone { get; private set; }

    public Result result { get; private set; }

    public string error { get; private set; }

    public UnityWebRequestAsyncOperation SendWebRequest()
    {
        try
        {
            File.ReadAllBytes(this.path);
            this.clip = new AudioClip();
            this.result = Result.Success;
        }
        catch (Exception ex)
        {
            this.result = Result.ConnectionError;
            this.error = ex.Message;
        }

        this.isDone = true;
        return new UnityWebRequestAsyncOperation();
    }

    public void Dispose()
    {
    }
}

public static class UnityWebRequestMultimedia
{
    public static UnityWebRequest GetAudioClip(string uri, AudioType audioType)
    {
        return new UnityWebRequest(uri);
    }
}

public static class DownloadHandlerAudioClip
{
    public static AudioClip GetContent(UnityWebRequest request)
    {
        return request.clip;
    }
}
