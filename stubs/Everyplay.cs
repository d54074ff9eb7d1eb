// Stand-in for Everyplay, the gameplay-recording service: no recorder. It answers as a supported device
// would, raises its events when the host starts or stops a recording, and prints what would play.
using System;
using UnityEngine;

public static class Everyplay
{
    public static bool supported = true;
    static Texture2D thumbnailTarget;
    static bool recorded;

    public static event Action RecordingStarted;
    public static event Action RecordingStopped;
    public static event Action<Texture2D, bool> ThumbnailTextureReady;

    public static bool IsSupported() => supported;
    public static void SetThumbnailTargetTexture(Texture2D texture) => thumbnailTarget = texture;
    public static void StartRecording() => RecordingStarted?.Invoke();

    public static void StopRecording()
    {
        recorded = true;
        RecordingStopped?.Invoke();
    }

    /// <summary>There is no renderer, so the target texture is handed back as it is.</summary>
    public static void TakeThumbnail() => ThumbnailTextureReady?.Invoke(thumbnailTarget, Screen.height > Screen.width);

    public static void PlayLastRecording() =>
        Console.WriteLine(recorded ? "Everyplay: the last recording plays" : "Everyplay: there is no recording to play");
}
