// Host side of the NGUI stand-in, written for this game (not NGUI's API): the start's `tap NAME`
// and `show` device lines. Both walk the scene roots depth first, skipping inactive objects.
using System.Collections.Generic;
using UnityEngine;

public static class NGUIDevice
{
    // Taps the first button so named that can take a tap (active, enabled, isEnabled, on a layer
    // of the event camera's mask) and runs its onClick; false if no such button is there.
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

    // The screen as text, a line per button and per enabled widget of an active object in hierarchy order:
    // `button NAME` (+ ` off` when it takes no tap), `sprite NAME SPRITENAME`, `label NAME TEXT`.
    public static List<string> Show()
    {
        List<string> lines = new List<string>();
        foreach (GameObject root in Host.Roots)
        {
            Describe(root.transform, lines);
        }
        return lines;
    }

    private static UIButton FindButton(Transform t, string name)
    {
        if (!t.gameObject.activeSelf)
        {
            return null;
        }
        if (t.gameObject.name == name)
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

    private static void Describe(Transform t, List<string> lines)
    {
        GameObject go = t.gameObject;
        if (!go.activeSelf)
        {
            return;
        }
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
        for (int i = 0; i < t.childCount; i++)
        {
            Describe(t.GetChild(i), lines);
        }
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
