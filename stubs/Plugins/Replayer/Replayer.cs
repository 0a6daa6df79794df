// Plugin stand-in: Replayer (the device's screen recorder): reports support and starts/stops through the callbacks (a test may make the system stop it); records nothing.
using System;
using UnityEngine;

public static class Replayer
{
    public static Action<string> startSuccessCallback;
    public static Action<string> startFailedCallback;
    public static Action<string> stopSuccessCallback;
    public static Action<string> stopFailedCallback;
    public static Action<string> stopUnexpectedCallback;
    public static Action<string> showPreviewCallback;
    public static Action<string> closePreviewCallback;
    private static bool recording;

    public static void Init()
    {
        recording = false;
    }

    public static bool IsSupport()
    {
        return true;
    }

    public static bool IsRecording()
    {
        return recording;
    }

    // startSuccessCallback follows on the next frame.
    public static void StartRecord()
    {
        recording = true;
        Answer(startSuccessCallback);
    }

    // stopSuccessCallback follows on the next frame (no preview: nothing was recorded).
    public static void StopRecord()
    {
        recording = false;
        Answer(stopSuccessCallback);
    }

    // The system stops the recording on its own (a call, an alarm): stopUnexpectedCallback follows on the
    // next frame. Only a test's own call does this.
    public static void TestInterrupts()
    {
        recording = false;
        Answer(stopUnexpectedCallback);
    }

    public static void StopAndDiscardRecord()
    {
        recording = false;
    }

    public static void DiscardRecord()
    {
    }

    private static void Answer(Action<string> callback)
    {
        NativeBridge.Later(delegate
        {
            if (callback != null)
            {
                callback("");
            }
        });
    }
}
