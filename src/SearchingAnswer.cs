/*
 * Builds every distinct layout reachable from a ten-slot plate layout by one swap, hands them out
 * one at a time and logs the ones that succeeded. Generate fills a keyed map so duplicate layouts
 * collapse, copies its values into an array and returns the first; GetNext walks the rest and
 * returns null when they run out. Results must be reported in the order the layouts were handed
 * out, because Output pairs the n-th result with the n-th map entry.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

class SearchingAnswer
{
    private int mCurrent;
    private int[][] mTestArray;
    private int[] mPlates = new int[10];
    private Dictionary<string, int[]> mTestPlates = new
        Dictionary<string, int[]>();
    private List<bool> results = new List<bool>();

    public SearchingAnswer(int[] plates)
    {
        // Only the first ten values are kept; a shorter array makes Array.Copy throw.
        Array.Copy(plates, mPlates, 10);
    }

    public int[] Generate()
    {
        mCurrent = 0;

        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                // Values above 100 mark slots that never swap; only this pair is skipped, so the
                // swaps right of a fixed slot are still tried.
                if (mPlates[i] > 100 || mPlates[j] > 100)
                {
                    continue;
                }

                int[] test = new int[10];
                Array.Copy(mPlates, test, 10);

                int tmp = test[i];
                test[i] = test[j];
                test[j] = tmp;

                // Swapping i with j, j with i, or i with itself can give the same key, so each
                // layout is stored once.
                mTestPlates[GetKey(test)] = test;
            }
        }

        mTestArray = new int[mTestPlates.Count][];
        mTestPlates.Values.CopyTo(mTestArray, 0);

        return mTestArray[mCurrent++];
    }

    private string GetKey(int[] plates)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < 10; i++)
        {
            builder.Append(plates[i]).Append(",");
        }

        return builder.ToString();
    }

    public int[] GetNext()
    {
        if (mCurrent < mTestPlates.Count)
        {
            return mTestArray[mCurrent++];
        }
        return null;
    }

    public void Report(bool success)
    {
        results.Add(success);
    }

    public void Output()
    {
        Debug.Log("===== Searching Answer =====");

        int i = 0;
        StringBuilder builder = new StringBuilder();

        foreach (var kv in mTestPlates)
        {
            if (results[i++])
            {
                builder.Append(kv.Key).Append(Environment.NewLine);
            }
        }

        Debug.Log(builder.ToString());
    }
}
