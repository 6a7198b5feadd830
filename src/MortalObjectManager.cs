/*
 * A singleton component that creates itself on first use tracks GameObjects through weak
 * references, so Release can destroy all of them at once. Meanwhile Update checks one entry per
 * frame and prunes those whose targets are gone.
 */
using UnityEngine;
using System.Collections.Generic;

public class MortalObjectManager : MonoBehaviour
{
    private static MortalObjectManager mInstance;

    private static MortalObjectManager instance
    {
        get
        {
            // AddComponent runs Awake at once, and Awake stores the new component in mInstance
            // before the getter returns it.
            if (mInstance == null)
            {
                var go = new GameObject("MortalObjectManager");
                go.AddComponent<MortalObjectManager>();
            }
            return mInstance;
        }
    }

    private List<System.WeakReference> mObjects = new List<System.WeakReference>();
    private int mIteratorIndex;

    void Awake()
    {
        if (mInstance == null)
        {
            mInstance = this;
        }
        else
        {
            // Destroys only the duplicate component and keeps the first one as the singleton.
            Destroy(this);
        }
    }

    void OnDestroy()
    {
        if (mInstance == this)
        {
            mInstance = null;
        }
    }

    void Update()
    {
        // Walks the list backwards one index per frame and wraps to the end; with 4 entries the
        // index goes 3, 2, 1, 0, 3.
        mIteratorIndex--;
        if (mIteratorIndex < 0)
        {
            mIteratorIndex = mObjects.Count - 1;
        }

        if (mIteratorIndex >= 0 && !mObjects[mIteratorIndex].IsAlive)
        {
            mObjects.RemoveAt(mIteratorIndex);
        }
    }

    public static void Add(GameObject obj)
    {
        instance.mObjects.Add(new System.WeakReference(obj));
    }

    public static void Release()
    {
        foreach (var weakRefObject in instance.mObjects)
        {
            var obj = weakRefObject.Target;
            if (obj != null)
            {
                Destroy((GameObject)obj);
            }
        }

        // After the destroy pass the list is emptied and the scan restarts from the end on the
        // next frame.
        instance.mObjects.Clear();
        instance.mIteratorIndex = 0;
    }

}
