// Stand-in for NGUI's NGUITools, written for this game.
using UnityEngine;

public static class NGUITools
{
    // Adds to the depth of every widget at or below the object, inactive ones too.
    public static void AdjustDepth(GameObject go, int adjustment)
    {
        if (go == null)
        {
            return;
        }
        foreach (UIWidget widget in go.GetComponentsInChildren<UIWidget>(true))
        {
            widget.depth += adjustment;
        }
    }
}
