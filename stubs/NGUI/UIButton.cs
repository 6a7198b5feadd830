// Stand-in for NGUI's UIButton, written for this game: a tap (NGUIDevice.Tap) runs onClick with
// UIButton.current set to the tapped button.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    // The button whose onClick is running, null outside a click.
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    public string hoverSprite;
    public string pressedSprite;

    [SerializeField] private string mNormalSprite;
    [SerializeField] private bool mIsEnabled = true;

    // The sprite shown while the button rests; setting it also shows it on this object's UISprite.
    public string normalSprite
    {
        get { return mNormalSprite; }
        set
        {
            mNormalSprite = value;
            UISprite sprite = GetComponent<UISprite>();
            if (sprite != null)
            {
                sprite.spriteName = value;
            }
        }
    }

    // Whether the button takes taps, apart from the component's own enabled flag.
    public bool isEnabled
    {
        get { return mIsEnabled; }
        set { mIsEnabled = value; }
    }

    // Whether a tap can reach this button now: active, enabled, isEnabled and on a layer that the
    // event camera listens to.
    internal bool TakesTap
    {
        get
        {
            UICamera camera = UICamera.eventHandler;
            return enabled && mIsEnabled && gameObject.activeInHierarchy && camera != null &&
                (camera.eventReceiverMask & (1 << gameObject.layer)) != 0;
        }
    }

    internal void Click()
    {
        UIButton previous = current;
        current = this;
        try
        {
            EventDelegate.Execute(onClick);
        }
        finally
        {
            current = previous;
        }
    }
}
