using UnityEngine;

public static partial class Scenes
{
    static void Title()
    {
    }

    static void TitleAssets()
    {
    }
}
