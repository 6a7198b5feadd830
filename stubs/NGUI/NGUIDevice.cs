// Host side of the NGUI stand-in, written for this game (not NGUI's API): the start's `tap NAME`
// and `show` device lines. Both walk the scene roots depth first, skipping inactive objects, and
// see only what NGUI would draw on screen.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class NGUIDevice
{
    // Taps the first button so named that is on screen and can take a tap (active, enabled,
    // isEnabled, on a layer of the event camera's mask) and runs its onClick; false if none is there.
    public static bool Tap(string name)
    {
        UIButton button = null;
        foreach (GameObject root in Host.Roots)
        {
            button = FindButton(root.transform, name);
            if (button != null)
            {
                break;
            }
        }
        if (button == null)
        {
            return false;
        }
        button.Click();
        return true;
    }

    // The screen as text: a line per button and per enabled widget on screen of an active object in
    // hierarchy order: `button NAME` (+ ` off` when it takes no tap), `sprite NAME SPRITENAME`,
    // `label NAME TEXT`; then a line per enabled SpriteRenderer of an active object, outside NGUI:
    // `object NAME SPRITE X Y` (world position) + ` R G B` when its material's colour is not white.
    public static List<string> Show()
    {
        List<string> lines = new List<string>();
        List<string> objects = new List<string>();
        foreach (GameObject root in Host.Roots)
        {
            Describe(root.transform, lines, objects);
        }
        lines.AddRange(objects);
        return lines;
    }

    // On screen as NGUI draws it: not scaled to nothing on an axis, inside the screen's rect centred
    // on its UIRoot (manualHeight high, the camera's aspect, the screen's, wide) and inside the clip
    // region of every clipping panel above it (a zero size clips to the whole screen).
    private static bool OnScreen(Transform t)
    {
        Vector3 scale = t.lossyScale;
        if (scale.x == 0 || scale.y == 0)
        {
            return false;
        }
        UIRoot root = null;
        for (Transform p = t; p != null && root == null; p = p.parent)
        {
            root = p.GetComponent<UIRoot>();
        }
        Vector2 screen = root == null ? new Vector2(Screen.width, Screen.height) :
            new Vector2(root.manualHeight * (float)Screen.width / Screen.height, root.manualHeight);
        if (root != null && !Inside(root.transform.InverseTransformPoint(t.position), Vector2.zero, screen))
        {
            return false;
        }
        for (Transform p = t; p != null; p = p.parent)
        {
            UIPanel panel = p.GetComponent<UIPanel>();
            if (panel != null && panel.clipping == UIDrawCall.Clipping.SoftClip)
            {
                Vector4 region = panel.baseClipRegion;
                Vector2 size = region.z == 0 || region.w == 0 ? screen : new Vector2(region.z, region.w);
                Vector2 centre = new Vector2(region.x, region.y) + panel.clipOffset;
                if (!Inside(p.InverseTransformPoint(t.position), centre, size))
                {
                    return false;
                }
            }
        }
        return true;
    }

    private static bool Inside(Vector3 point, Vector2 centre, Vector2 size)
    {
        return Mathf.Abs(point.x - centre.x) <= size.x / 2 && Mathf.Abs(point.y - centre.y) <= size.y / 2;
    }

    private static UIButton FindButton(Transform t, string name)
    {
        if (!t.gameObject.activeSelf)
        {
            return null;
        }
        if (t.gameObject.name == name && OnScreen(t))
        {
            foreach (UIButton button in t.GetComponents<UIButton>())
            {
                if (button.TakesTap)
                {
                    return button;
                }
            }
        }
        for (int i = 0; i < t.childCount; i++)
        {
            UIButton found = FindButton(t.GetChild(i), name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    private static void Describe(Transform t, List<string> lines, List<string> objects)
    {
        GameObject go = t.gameObject;
        if (!go.activeSelf)
        {
            return;
        }
        if (OnScreen(t))
        {
            foreach (MonoBehaviour component in go.GetComponents<MonoBehaviour>())
            {
                if (component is UIButton button)
                {
                    lines.Add("button " + go.name + (button.TakesTap ? string.Empty : " off"));
                }
                else if (!component.enabled)
                {
                    continue;
                }
                else if (component is UISprite sprite)
                {
                    lines.Add(Line("sprite", go.name, sprite.spriteName));
                }
                else if (component is UI2DSprite sprite2D)
                {
                    lines.Add(Line("sprite", go.name, sprite2D.sprite2D == null ? null : sprite2D.sprite2D.name));
                }
                else if (component is UILabel label)
                {
                    lines.Add(Line("label", go.name, label.text));
                }
            }
        }
        foreach (SpriteRenderer renderer in go.GetComponents<SpriteRenderer>())
        {
            if (renderer.enabled)
            {
                Color color = renderer.material.color;
                string line = Line("object", go.name, renderer.sprite == null ? null : renderer.sprite.name) + " " +
                    Number(t.position.x, 1) + " " + Number(t.position.y, 1);
                if (color.r != 1 || color.g != 1 || color.b != 1)
                {
                    line += " " + Number(color.r, 2) + " " + Number(color.g, 2) + " " + Number(color.b, 2);
                }
                objects.Add(line);
            }
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Describe(t.GetChild(i), lines, objects);
        }
    }

    // Rounded first, so that a value just below zero reads 0.0, not -0.0.
    private static string Number(float value, int decimals)
    {
        return (System.Math.Round(value, decimals) + 0.0).ToString("F" + decimals, CultureInfo.InvariantCulture);
    }

    // A line each: a line break in a label shows as `\n`.
    private static string Line(string kind, string name, string value)
    {
        string line = kind + " " + name;
        if (!string.IsNullOrEmpty(value))
        {
            line += " " + value.Replace("\r", string.Empty).Replace("\n", "\\n");
        }
        return line;
    }
}
