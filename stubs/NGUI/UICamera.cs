// Stand-in for NGUI's UICamera, written for this game: it holds the layers that take taps.
// Its camera is the engine's Component.camera.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    // Layers whose buttons take taps, one bit per layer; all layers by default.
    public int eventReceiverMask = -1;

    // The first active UICamera; null if none.
    public static UICamera eventHandler
    {
        get { return FindObjectOfType<UICamera>(); }
    }
}
