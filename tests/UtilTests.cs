/*
 * Covers utilities: CSV splitting, the answer search's enumeration, the caption reveal and the
 * Android API level that gates Everyplay. Only the caption test starts a world, since it needs
 * Host.Run to advance time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class UtilTests
{
    [Fact]
    public void CsvGridKeepsQuotedCommasAndDoubledQuotes()
    {
        // The grid is indexed [column, row]. The shorter second row leaves its third cell null.
        var grid = CSVReader.SplitCsvGrid("a,\"b,c\",\"d\"\"e\"\r\n1,2");

        Assert.Equal("a", grid[0, 0]);
        Assert.Equal("b,c", grid[1, 0]);
        Assert.Equal("d\"e", grid[2, 0]);
        Assert.Equal("1", grid[0, 1]);
        Assert.Equal("2", grid[1, 1]);
        Assert.Null(grid[2, 1]);
    }

    [Fact]
    public void SearchTriesEverySwapButTheFixedPlatesAndReportsTheGoodOnes()
    {
        // Stage 5-6: slots 4 and 9 are fixed; its answer swaps slots 5 and 6.
        int[] plates = { 3, 3, 3, 6, 105, 6, 3, 3, 3, 105 };
        int[] answer = { 3, 3, 3, 6, 105, 3, 6, 3, 3, 105 };
        var search = new SearchingAnswer(plates);
        var candidates = new List<int[]>();
        // Generate gives the first candidate and GetNext the following ones until null. Report
        // marks whether the candidate just returned cleared, and Output later prints only the
        // marked ones.
        for (var next = search.Generate(); next != null; next = search.GetNext())
        {
            candidates.Add(next);
            search.Report(next.SequenceEqual(answer));
        }

        Assert.Contains(candidates, c => c.SequenceEqual(answer));
        Assert.All(candidates, c => Assert.True(c[4] == 105 && c[9] == 105));
        Assert.Equal(candidates.Count, candidates.Select(c => string.Join(",", c)).Distinct().Count());
        var log = new System.IO.StringWriter();
        var console = System.Console.Out;
        // Output writes to the console, so it is captured and then restored.
        System.Console.SetOut(log);
        search.Output();
        System.Console.SetOut(console);
        Assert.Contains("3,3,3,6,105,3,6,3,3,105,", log.ToString());
        Assert.DoesNotContain("3,3,3,6,105,6,3,3,3,105,", log.ToString());
    }

    [Fact]
    public void CaptionRevealsACharacterAnIntervalAndStopsAtTheEnd()
    {
        Play.Start();
        var caption = Build.Object("Caption").AddComponent<CaptionLabelFunction>();
        var shown = new List<string>();
        // Each revealed prefix is passed to the third argument, so within 1 s both "a" and "ab"
        // are shown and captioning stops.
        caption.Initialize("ab", () => { }, shown.Add, null);
        Host.Run(1f);

        Assert.Equal(new[] { "a", "ab" }, shown);
        Assert.False(caption.IsCaptioning());
    }

    [Fact]
    public void ApiLevelComesFromTheSystemAndGatesEveryplay()
    {
        string system = SystemInfo.operatingSystem;
        try
        {
            // The level is read from the "API-" part of the system string. Without one, as for
            // "Linux", it is int.MaxValue; the finally restores the string.
            SystemInfo.operatingSystem = "Android OS 4.4.2 / API-19 (KOT49H)";
            Assert.Equal(19, SystemUtil.AndroidAPILevel());
            Assert.True(EveryplayUtil.IsSupported());
            SystemInfo.operatingSystem = "Android OS 4.1.2 / API-16 (JZO54K)";
            Assert.False(EveryplayUtil.IsRecordingSupported());
            SystemInfo.operatingSystem = "Linux";
            Assert.Equal(int.MaxValue, SystemUtil.AndroidAPILevel());
        }
        finally
        {
            SystemInfo.operatingSystem = system;
        }
    }
}
