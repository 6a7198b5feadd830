// Stand-in for NGUI's UICamera, written for this game: it holds the layers that take taps.
// Its camera is the engine's Component.camera.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    // Layers whose buttons take taps, one bit per layer; all layers by default.
    public int eventReceiverMask = -1;

    // The first active and enabled UICamera of the scene, in hierarchy order; null if none.
    public static UICamera eventHandler
    {
        get
        {
            foreach (GameObject root in Host.Roots)
            {
                UICamera found = Find(root.transform);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    private static UICamera Find(Transform t)
    {
        if (!t.gameObject.activeSelf)
        {
            return null;
        }
        foreach (UICamera camera in t.GetComponents<UICamera>())
        {
            if (camera.enabled)
            {
                return camera;
            }
        }
        for (int i = 0; i < t.childCount; i++)
        {
            UICamera found = Find(t.GetChild(i));
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
