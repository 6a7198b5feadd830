/*
 * Checks SaveData's progress rules and its round trip through the preferences file that Play.Start
 * names. The first test feeds results straight to TryRefreshSaveData; the second saves, restarts
 * on the same file and reloads twice. Host.Run gives the asynchronous save and load time to
 * finish.
 */
using UnityEngine;
using Xunit;

public class SaveDataTests
{
    static readonly int[] History = { 3, 3, 3, 6, 105, 3, 6, 3, 3, 105 };

    [Fact]
    public void RefreshKeepsTheBestAndUnlocksTheNextStageUpTo54()
    {
        Play.Start();
        var data = new SaveData();
        Assert.Equal(1, data.SuggestedStage());

        // A clear of stage 30 unlocks 31. A later 1-star result returns false and keeps 2 stars
        // and 3 hands. A 2-star result with fewer hands returns true and lowers the hand count to
        // 2.
        Assert.True(data.TryRefreshSaveData(30, 2, true, 3, History));
        Assert.Equal(31, data.UnlockedStage);
        Assert.Equal(31, data.SuggestedStage());
        Assert.False(data.TryRefreshSaveData(30, 1, true, 4, null));
        Assert.Equal(2, data.HighScore(30));
        Assert.Equal(3, data.HandCount(30));
        Assert.True(data.TryRefreshSaveData(30, 2, true, 2, History));
        Assert.Equal(2, data.HandCount(30));

        // A failed result returns false and unlocks nothing. Unlocking stops at 54, and the total
        // 6 is 2 + 3 + 1 for stages 30, 53 and 54.
        Assert.False(data.TryRefreshSaveData(40, 0, false, 5, null));
        Assert.Equal(31, data.UnlockedStage);
        data.TryRefreshSaveData(53, 3, true, 1, History);
        Assert.Equal(54, data.UnlockedStage);
        data.TryRefreshSaveData(54, 1, true, 1, History);
        Assert.Equal(54, data.UnlockedStage);
        Assert.Equal(54, data.SuggestedStage());
        Assert.Equal(6, data.TotalScore());
    }

    [Fact]
    public void SavedDataLoadsBackTheSameAcrossRepeatedLoadsAndSaves()
    {
        string prefs = Play.Start();
        var data = new SaveData();
        data.TryRefreshSaveData(5, 3, true, 2, History);
        data.TryRefreshSaveData(27, 1, true, 9, History);
        Host.Run(0.2f);

        // Each round reloads from the file; stage 6 is never cleared, so UnlockedStage stays at 28
        // after stage 27. The total 5 equals 3 + 1 plus the 1 star passed for stage 6.
        for (int round = 0; round < 2; round++)
        {
            Play.Start(prefs);
            data = new SaveData();
            data.Load();
            Host.Run(0.2f);
            Assert.True(data.IsLoaded);
            data.TryRefreshSaveData(6, 1, false, 7, History);
            Host.Run(0.2f);
        }

        Assert.Equal(28, data.UnlockedStage);
        Assert.Equal(3, data.HighScore(5));
        Assert.Equal(9, data.HandCount(27));
        Assert.Equal(History, data.History(5));
        Assert.Equal(History, data.History(27));
        Assert.Null(data.History(8));
        Assert.Equal(5, data.TotalScore());
    }
}
