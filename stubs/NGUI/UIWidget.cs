// Stand-in for NGUI's widgets (UIWidget, UISprite, UILabel, UI2DSprite), written for this game.
// They draw nothing; they keep what the game and the start set, and the device's `show` reads it.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int depth;
    public float alpha = 1f;
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;

    // The widget's size would follow the sprite's pixels; nothing is drawn here, so there is
    // nothing to size.
    public void MakePixelPerfect()
    {
    }
}
