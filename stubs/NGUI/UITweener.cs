// Stand-in for NGUI's tweeners (UITweener, TweenScale, TweenAlpha), written for this game.
// A tweener plays while enabled, starting again each time it is enabled: it moves its value from
// `from` to `to` over `duration` seconds of unscaled time (UI ignores Time.timeScale), then
// disables itself and runs its onFinished list once.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    // Frame times summed in floats may fall short of the duration by a rounding error.
    private const float Tolerance = 0.0001f;

    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float mElapsed;
    private bool mPlaying;

    public void AddOnFinished(EventDelegate.Callback callback)
    {
        EventDelegate.Add(onFinished, callback);
    }

    // Starts again from the beginning.
    public void Play()
    {
        if (enabled)
        {
            Restart();
        }
        else
        {
            enabled = true;
        }
    }

    protected void OnEnable()
    {
        Restart();
    }

    protected void Update()
    {
        if (!mPlaying)
        {
            return;
        }
        mElapsed += Time.unscaledDeltaTime;
        bool finished = mElapsed >= duration - Tolerance;
        Sample(finished ? 1f : mElapsed / duration);
        if (finished)
        {
            mPlaying = false;
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    // Applies the value at this fraction (0 to 1) of the way from `from` to `to`.
    protected abstract void Sample(float factor);

    private void Restart()
    {
        mElapsed = 0f;
        mPlaying = true;
        Sample(0f);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    // Scales the object from its current scale to `scale` over `duration` seconds.
    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        // Read before a new tweener's first sample moves the scale.
        Vector3 current = go.transform.localScale;
        TweenScale tween = go.GetComponent<TweenScale>();
        if (tween == null)
        {
            tween = go.AddComponent<TweenScale>();
        }
        tween.from = current;
        tween.to = scale;
        tween.duration = duration;
        tween.Play();
        return tween;
    }

    protected override void Sample(float factor)
    {
        value = Vector3.Lerp(from, to, factor);
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    private float mValue = 1f;

    // The alpha, also given to the widgets on this object.
    public float value
    {
        get { return mValue; }
        set
        {
            mValue = value;
            foreach (UIWidget widget in GetComponents<UIWidget>())
            {
                widget.alpha = value;
            }
        }
    }

    protected override void Sample(float factor)
    {
        value = Mathf.Lerp(from, to, factor);
    }
}
