using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// One device line, one frame unless said: wait S, tap NAME, key NAME, press/drag/release X Y,
/// touch/part A B, show.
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
                var b = GameObject.Find(words[2]);
                if (a == null || b == null)
                {
                    Console.WriteLine("no object " + (a == null ? words[1] : words[2]));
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
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static Vector3 Point(string[] words)
    {
        return new Vector3(Number(words[1]), Number(words[2]), 0);
    }
}
