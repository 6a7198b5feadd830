/*
 * Carries out one text command: the line is split on spaces, and the first word picks a branch
 * that drives Host, NGUIDevice or a physics lookup. Most branches then step one frame with
 * Host.Frame. An empty line, an unknown word and wait return without that extra frame, and wait
 * steps its own frames instead.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// One device line, one frame unless said: wait S, tap NAME, key NAME, press/drag/release X Y,
/// touch/part A B (or NAME X Y: with the first enabled collider at that world point), show.
/// </summary>
public static class Device
{
    public static void Run(string line)
    {
        var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        switch (words[0])
        {
            case "wait":
                // Steps frames until the summed frame time reaches S. The 1e-4 margin keeps float
                // drift from adding a frame, so for wait 0.05 a sum of 0.04999 already counts as
                // done. The loop also stops once a quit is requested.
                for (float t = 0; t < Number(words[1]) - 1e-4f && !Host.QuitRequested; t += Host.FrameTime)
                {
                    Host.Frame();
                }
                return;
            case "tap":
                if (!NGUIDevice.Tap(words[1]))
                {
                    Console.WriteLine("no button " + words[1]);
                }
                break;
            case "key":
                Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                break;
            case "press":
                Host.Press(Point(words));
                break;
            case "drag":
                Host.Drag(Point(words));
                break;
            case "release":
                Host.Release(Point(words));
                break;
            case "touch":
            case "part":
                var a = GameObject.Find(words[1]);
                // When X Y follow the name, the second object is the first hit from OverlapAreaAll
                // over a zero-size area at that point. Otherwise the third word names it.
                var b = words.Length > 3 ? Physics2D.OverlapAreaAll(Point(words, 2), Point(words, 2))
                    .Select(c => c.gameObject).FirstOrDefault() : GameObject.Find(words[2]);
                if (a == null || b == null)
                {
                    // Names whichever lookup failed; for the second object it joins every
                    // remaining word, so a point shows as X Y.
                    Console.WriteLine("no object " + (a == null ? words[1] : string.Join(" ", words.Skip(2))));
                }
                else if (words[0] == "touch")
                {
                    Host.BeginContact(a, b);
                }
                else
                {
                    Host.EndContact(a, b);
                }
                break;
            case "show":
                NGUIDevice.Show().ForEach(Console.WriteLine);
                break;
            default:
                Console.WriteLine("unknown line " + line);
                return;
        }
        Host.Frame();
    }

    static float Number(string word)
    {
        // Invariant culture, so 0.5 parses the same under any locale.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static Vector3 Point(string[] words, int at = 1)
    {
        return new Vector3(Number(words[at]), Number(words[at + 1]), 0);
    }
}
