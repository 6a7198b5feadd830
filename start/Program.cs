using System;
using UnityEngine;

/// <summary>
/// The start: it plays Unity's part for the game. It builds the root level, then runs frames
/// driven by device lines read from standard input, until the input ends or the game quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Setup();
        Application.LoadLevel("Main");
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Device.Run(line);
        }
        // Unity writes the preferences when the application quits.
        PlayerPrefs.Save();
    }
}
