// Stand-in for NGUI's EventDelegate, written for this game: a method to call, kept either as a
// target and a method name (serialized, so a cloned prefab calls its own clone) or as a callback.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    public MonoBehaviour target;
    public string methodName;

    [NonSerialized] private Callback mCallback;

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public EventDelegate(Callback callback)
    {
        mCallback = callback;
        // A callback on a script is also kept by name, so that a clone still finds its method.
        MonoBehaviour owner = callback == null ? null : callback.Target as MonoBehaviour;
        if (owner != null)
        {
            target = owner;
            methodName = callback.Method.Name;
        }
    }

    // Adds the callback unless the list already calls the same method on the same object.
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null || callback == null)
        {
            return null;
        }
        foreach (EventDelegate existing in list)
        {
            if (existing.Calls(callback))
            {
                return existing;
            }
        }
        EventDelegate added = new EventDelegate(callback);
        list.Add(added);
        return added;
    }

    // Runs every delegate of the list in order; a delegate that the run adds waits for the next
    // run.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        foreach (EventDelegate del in list.ToArray())
        {
            del.Execute();
        }
    }

    public void Execute()
    {
        if (mCallback != null)
        {
            mCallback();
            return;
        }
        if (target == null || string.IsNullOrEmpty(methodName))
        {
            return;
        }
        MethodInfo method = FindMethod(target.GetType(), methodName);
        if (method == null)
        {
            Debug.Log("EventDelegate: " + target.GetType().Name + " has no method " + methodName);
            return;
        }
        method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    private bool Calls(Callback callback)
    {
        if (mCallback != null)
        {
            return mCallback.Equals(callback);
        }
        return target != null && ReferenceEquals(target, callback.Target) && methodName == callback.Method.Name;
    }

    // Private methods are declared on one class only, so each base class is searched in turn.
    private static MethodInfo FindMethod(Type type, string name)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
            BindingFlags.DeclaredOnly;
        for (; type != null; type = type.BaseType)
        {
            MethodInfo method = type.GetMethod(name, flags, null, Type.EmptyTypes, null);
            if (method != null)
            {
                return method;
            }
        }
        return null;
    }
}
