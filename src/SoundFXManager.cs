using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sound effects from Resources "SoundFX/&lt;name&gt;", one source per name, on an object it
/// creates when first needed (and again if that object has been destroyed).
/// </summary>
public static class SoundFXManager
{
    private static GameObject mObject;
    private static Dictionary<string, AudioSource> mSources = new Dictionary<string, AudioSource>();
    private static List<AudioSource> mPaused = new List<AudioSource>();

    /// <summary>
    /// Plays the effect from its beginning; playing the same name again restarts it.
    /// </summary>
    public static void Play(string name)
    {
        // A destroyed object compares equal to null; its sources went with it.
        if (mObject == null)
        {
            mObject = new GameObject("SoundFXManager");
            mSources.Clear();
            mPaused.Clear();
        }

        AudioSource source;
        if (!mSources.TryGetValue(name, out source))
        {
            source = mObject.AddComponent<AudioSource>();
            source.clip = Resources.Load<AudioClip>("SoundFX/" + name);
            mSources[name] = source;
        }
        source.Play();
    }

    /// <summary>
    /// Pauses the effects now playing; Resume carries them on.
    /// </summary>
    public static void Pause()
    {
        foreach (var source in mSources.Values)
        {
            if (source != null && source.isPlaying)
            {
                source.Pause();
                mPaused.Add(source);
            }
        }
    }

    public static void Resume()
    {
        foreach (var source in mPaused)
        {
            if (source != null)
            {
                source.UnPause();
            }
        }
        mPaused.Clear();
    }
}
