// Stand-in for the Everyplay video service, written for this game: it records nothing, but says
// recording is supported and keeps the recording state, the metadata and the low-memory flag.
// Show and PlayLastRecording print one line each.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Everyplay
{
    public static readonly Everyplay SharedInstance = new Everyplay();

    private readonly Dictionary<string, object> mMetadata = new Dictionary<string, object>();
    private bool mRecording;
    private bool mPaused;
    private bool mLowMemoryDevice;

    public bool IsSupported()
    {
        return true;
    }

    public bool IsRecordingSupported()
    {
        return true;
    }

    public void SetLowMemoryDevice(bool state)
    {
        mLowMemoryDevice = state;
    }

    public void StartRecording()
    {
        mRecording = true;
        mPaused = false;
    }

    public void StopRecording()
    {
        mRecording = false;
        mPaused = false;
    }

    public void PauseRecording()
    {
        if (mRecording)
        {
            mPaused = true;
        }
    }

    public void ResumeRecording()
    {
        mPaused = false;
    }

    // A paused recording is still a recording.
    public bool IsRecording()
    {
        return mRecording;
    }

    public void SetMetadata(string key, object value)
    {
        mMetadata[key] = value;
    }

    public void Show()
    {
        Debug.Log("Everyplay: show");
    }

    public void PlayLastRecording()
    {
        string metadata = string.Join(", ", mMetadata.Select(pair => pair.Key + "=" + pair.Value));
        Debug.Log("Everyplay: play last recording (" + metadata + ")");
    }
}
