using System.Collections;
using UnityEngine;

/// <summary>
/// Plays one music clip at a time from Resources "Music/&lt;name&gt;" on a source it creates when
/// first needed (and again if that object has been destroyed).
/// </summary>
public class MusicManager : MonoBehaviour
{
    private const float FadeOutTime = 1f;

    private static MusicManager mInstance;

    private AudioSource mSource;
    private int mFadeCount;

    private static MusicManager instance
    {
        get
        {
            // A destroyed object compares equal to null, so a new one is made then.
            if (mInstance == null)
            {
                var go = new GameObject("MusicManager");
                mInstance = go.AddComponent<MusicManager>();
                mInstance.mSource = go.AddComponent<AudioSource>();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Starts the clip from its beginning at full volume, cancelling any fade.
    /// </summary>
    public static void Play(string name, bool loop)
    {
        var source = instance.mSource;
        instance.mFadeCount++;
        source.Stop();
        source.clip = Resources.Load<AudioClip>("Music/" + name);
        source.loop = loop;
        source.volume = 1f;
        source.Play();
    }

    public static void Pause()
    {
        instance.mSource.Pause();
    }

    public static void Resume()
    {
        instance.mSource.UnPause();
    }

    /// <summary>
    /// False once a clip that does not loop has ended, and while paused.
    /// </summary>
    public static bool IsPlaying()
    {
        return instance.mSource.isPlaying;
    }

    /// <summary>
    /// Lowers the volume to 0 over FadeOutTime seconds, then stops the music.
    /// </summary>
    public static void FadeOut()
    {
        instance.StartCoroutine(instance.FadingOut(++instance.mFadeCount));
    }

    private IEnumerator FadingOut(int fadeCount)
    {
        // A later Play or FadeOut changes mFadeCount, which ends this fade.
        while (fadeCount == mFadeCount && mSource.volume > 0f)
        {
            mSource.volume = Mathf.Max(0f, mSource.volume - Time.unscaledDeltaTime / FadeOutTime);
            yield return null;
        }
        if (fadeCount == mFadeCount)
        {
            mSource.Stop();
        }
    }
}
