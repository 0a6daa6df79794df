/*
 * A replay-record toggle: each click installs this object's callbacks on Replayer and then starts
 * or stops recording. isStartRecording changes only in those callbacks, so the button reflects the
 * state Replayer reports. While recording, Update alternates the start and recording images every
 * half second. Opening the preview pauses music and game time; closing it restores both and
 * discards the recording.
 */
using UnityEngine;

public class ReplayCtrl : MonoBehaviour
{
    private static ReplayCtrl _instance;

    public static ReplayCtrl instance
    {
        get
        {
            return _instance;
        }
    }

    // Use this for initialization
    void Start()
    {
        if(_instance == null)
        {
            _instance = this;
        }

        // Hides the whole control on platforms where Replayer reports no support.
        bool replaySupport = Replayer.IsSupport();
        if(!replaySupport)
        {
            transform.gameObject.SetActive(false);
        }
    }

    bool isStartRecording = false;

    // Update is called once per frame
    void Update()
    {
        if (isStartRecording)
        {
            // Flips every half second: at 1.3 s, floor(2.6) is 2 and 2 % 2 is 0, showing the
            // recording image; at 1.6 s, 3 % 2 is 1, showing the start image.
            int i = Mathf.FloorToInt(Time.time * 2) % 2;
            if (i == 1)
            {
                transform.Find("StartImage").gameObject.SetActive(true);
                transform.Find("RecordingImage").gameObject.SetActive(false);
            }
            else
            {
                transform.Find("StartImage").gameObject.SetActive(false);
                transform.Find("RecordingImage").gameObject.SetActive(true);
            }
        }
        else
        {
            transform.Find("StartImage").gameObject.SetActive(true);
            transform.Find("RecordingImage").gameObject.SetActive(false);
        }
    }

    public void OnClickReplay()
    {
        // Reassigned on every click so Replayer calls back into this instance.
        Replayer.startSuccessCallback = startSuccessCallback;
        Replayer.startFailedCallback = startFailedCallback;
        Replayer.stopSuccessCallback = stopSuccessCallback;
        Replayer.stopFailedCallback = stopFailedCallback;
        Replayer.stopUnexpectedCallback = stopUnexpectedCallback;
        Replayer.showPreviewCallback = showPreviewCallback;
        Replayer.closePreviewCallback = closePreviewCallback;

        if (isStartRecording)
        {
            StopRecord();
        }
        else
        {
            StartRecord();
        }
    }

    public void StopRecord()
    {
        Replayer.StopRecord();
    }

    public void StartRecord()
    {
        // If Replayer is already recording while this flag is off, the recording is discarded
        // instead of started, and a further click is needed to start.
        if (Replayer.IsRecording())
        {
            Replayer.StopAndDiscardRecord();
        }
        else
        {
            Replayer.StartRecord();
        }

    }

    private void startSuccessCallback(string ret)
    {
        isStartRecording = true;
    }

    private void startFailedCallback(string ret)
    {

    }

    private void stopSuccessCallback(string ret)
    {
        isStartRecording = false;
    }

    private void stopFailedCallback(string ret)
    {

    }

    /// <summary>
    /// An unexpected stop clears the flag just as a normal stop does.
    /// </summary>
    private void stopUnexpectedCallback(string ret)
    {
        isStartRecording = false;
    }

    private void showPreviewCallback(string ret)
    {
        AudioManager.Instance.PauseBgm();
        Time.timeScale = 0;
    }

    private void closePreviewCallback(string ret)
    {
        Time.timeScale = 1;
        AudioManager.Instance.ResumeBgm(false);
        // The recording is discarded when the preview closes.
        Replayer.DiscardRecord();
    }
}
