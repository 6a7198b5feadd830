using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game as the start does: its scenes, its device lines, and what it prints.
/// </summary>
static class Play
{
    /// <summary>
    /// A fresh world on the given preferences file (a new empty one by default), root level loaded.
    /// </summary>
    public static string Start(string prefs = null)
    {
        prefs = prefs ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
        Environment.SetEnvironmentVariable("PLAYER_PREFS", prefs);
        Scenes.Setup();
        Application.LoadLevel("Main");
        return prefs;
    }

    /// <summary>
    /// Starts and waits for the title's top view.
    /// </summary>
    public static string Title(string prefs = null)
    {
        prefs = Start(prefs);
        Lines("wait 5");
        return prefs;
    }

    /// <summary>
    /// A preferences file holding a save with these high scores (stage, stars) and histories, the
    /// first-time help already seen.
    /// </summary>
    public static string Saved(int unlocked, (int stage, int stars)[] scores, params (int stage, int[] plates)[] histories)
    {
        string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
        string json = "{\"scores\":{" + string.Join(",", scores.Select(s => "\"" + s.stage + "\":" + s.stars)) +
            "},\"unlockedStage\":" + unlocked + ",\"histories\":{" +
            string.Join(",", histories.Select(h => "\"" + h.stage + "\":\"" + string.Join("", h.plates.Select(p => p + "_")) + "\"")) +
            "},\"handCounts\":{}}";
        File.WriteAllText(prefs, "saveData\t" + json + "\nfinishedTutorial\t1\n");
        return prefs;
    }

    /// <summary>
    /// Opens the stage from its page of the stage select and waits until its plates can be rearranged.
    /// </summary>
    public static string Stage(int stage, string prefs = null)
    {
        prefs = Title(prefs ?? Saved(54, new (int, int)[0]));
        Lines("tap Start", "wait 1", "tap Page" + (stage - 1) / 9, "tap Stage" + stage, "wait 3");
        return prefs;
    }

    /// <summary>
    /// Runs device lines and returns what was printed, line by line.
    /// </summary>
    public static List<string> Lines(params string[] lines)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            foreach (var line in lines)
            {
                Device.Run(line);
            }
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Empty(Host.Exceptions);
        return output.ToString().Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0).ToList();
    }

    public static List<string> Show()
    {
        return Lines("show");
    }

    public static string Prefs(string prefs)
    {
        return File.ReadAllText(prefs);
    }
}
