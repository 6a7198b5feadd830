// Stand-in for iTween, written for this game: a component that moves a value of its object
// (world position, renderer colour, rotation or scale) to a target over a time in scaled seconds,
// then sends `oncomplete` to `oncompletetarget` (default: the object) and removes itself.
// A new tween of the same kind on the object replaces the one running.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    // Frame times summed in floats may fall short of the time by a rounding error.
    private const float Tolerance = 0.0001f;

    private enum Kind
    {
        Move,
        Color,
        Rotate,
        Scale,
    }

    private Kind mKind;
    private float mTime = 1f;
    private float mElapsed;
    private bool mDone;
    private Vector3 mFromVector;
    private Vector3 mToVector;
    private Quaternion mFromRotation;
    private Quaternion mToRotation;
    private Color mFromColor;
    private Color mToColor;
    private Renderer mRenderer;
    private string mOnComplete;
    private GameObject mOnCompleteTarget;

    // A table of the arguments given as key, value, key, value...
    public static Hashtable Hash(params object[] args)
    {
        if (args.Length % 2 != 0)
        {
            throw new ArgumentException("iTween.Hash takes keys and values in pairs");
        }
        Hashtable table = new Hashtable(args.Length / 2);
        for (int i = 0; i < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    // Moves the object's world position.
    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        MoveTo(target, Hash("position", position, "time", time));
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, Kind.Move, args);
        tween.mFromVector = target.transform.position;
        tween.mToVector = (Vector3)args["position"];
    }

    // Fades the colour of the object's renderer's material.
    public static void ColorTo(GameObject target, Color color, float time)
    {
        ColorTo(target, Hash("color", color, "time", time));
    }

    public static void ColorTo(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, Kind.Color, args);
        tween.mRenderer = target.GetComponent<Renderer>();
        tween.mFromColor = tween.mRenderer == null ? Color.white : tween.mRenderer.material.color;
        tween.mToColor = (Color)args["color"];
    }

    // Turns the object to the rotation given by Euler angles.
    public static void RotateTo(GameObject target, Vector3 eulerAngles, float time)
    {
        iTween tween = Launch(target, Kind.Rotate, Hash("time", time));
        tween.mFromRotation = target.transform.rotation;
        tween.mToRotation = Quaternion.Euler(eulerAngles);
    }

    // Scales the object's local scale.
    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        iTween tween = Launch(target, Kind.Scale, Hash("time", time));
        tween.mFromVector = target.transform.localScale;
        tween.mToVector = scale;
    }

    private static iTween Launch(GameObject target, Kind kind, Hashtable args)
    {
        foreach (iTween running in target.GetComponents<iTween>())
        {
            if (running.mKind == kind && !running.mDone)
            {
                running.mDone = true;
                Destroy(running);
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.mKind = kind;
        if (args.ContainsKey("time"))
        {
            tween.mTime = Convert.ToSingle(args["time"]);
        }
        tween.mOnComplete = args["oncomplete"] as string;
        tween.mOnCompleteTarget = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : target;
        return tween;
    }

    private void Update()
    {
        if (mDone)
        {
            return;
        }
        mElapsed += Time.deltaTime;
        bool finished = mElapsed >= mTime - Tolerance;
        Apply(finished ? 1f : mElapsed / mTime);
        if (!finished)
        {
            return;
        }
        mDone = true;
        Destroy(this);
        if (!string.IsNullOrEmpty(mOnComplete) && mOnCompleteTarget != null)
        {
            mOnCompleteTarget.SendMessage(mOnComplete, null, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void Apply(float factor)
    {
        switch (mKind)
        {
            case Kind.Move:
                transform.position = factor >= 1f ? mToVector : Vector3.Lerp(mFromVector, mToVector, factor);
                break;
            case Kind.Color:
                if (mRenderer != null)
                {
                    mRenderer.material.color = factor >= 1f ? mToColor : Color.Lerp(mFromColor, mToColor, factor);
                }
                break;
            case Kind.Rotate:
                transform.rotation = factor >= 1f ? mToRotation : Quaternion.Slerp(mFromRotation, mToRotation, factor);
                break;
            case Kind.Scale:
                transform.localScale = factor >= 1f ? mToVector : Vector3.Lerp(mFromVector, mToVector, factor);
                break;
        }
    }
}
