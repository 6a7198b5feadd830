// Stand-in for NGUI's layout pieces (UIPanel, UIDrawCall.Clipping, UIGrid, UIScrollView,
// UICenterOnChild, UIRoot, UIPlayAnimation, UIPlaySound), written for this game. They lay
// nothing out; they keep the values the game reads, and UICenterOnChild scrolls the panel.
using UnityEngine;

public class UIDrawCall
{
    public enum Clipping
    {
        None,
        SoftClip,
        ConstrainButDontClip,
    }
}

public class UIPanel : MonoBehaviour
{
    // Where the panel's view sits in its own space: scrolling moves it over the content.
    public Vector2 clipOffset;
    public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
    // Centre (x, y) and size (z, w) of the clip area before the offset.
    public Vector4 baseClipRegion;
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
}

public class UIScrollView : MonoBehaviour
{
}

public class UICenterOnChild : MonoBehaviour
{
    // Scrolls the nearest panel at or above this object (inactive ones too) so that the target
    // sits in its centre: the clip offset becomes the target's position in the panel's space, and
    // the panel moves the other way by as much, which brings the target on screen.
    public void CenterOn(Transform target)
    {
        UIPanel panel = null;
        for (Transform t = transform; t != null && panel == null; t = t.parent)
        {
            panel = t.GetComponent<UIPanel>();
        }
        if (panel == null || target == null)
        {
            return;
        }
        Vector3 local = panel.transform.InverseTransformPoint(target.position);
        Vector2 offset = new Vector2(local.x, local.y) - panel.clipOffset;
        panel.clipOffset += offset;
        panel.transform.localPosition -= new Vector3(offset.x, offset.y, 0);
    }
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
}

// Plays an animation on a tap in NGUI; here only its enabled flag is kept.
public class UIPlayAnimation : MonoBehaviour
{
}

// Plays a sound on a tap in NGUI; here only its enabled flag is kept.
public class UIPlaySound : MonoBehaviour
{
}
