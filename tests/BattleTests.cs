/*
 * Drives the game end to end through the Play harness. Play.Stage, Play.Title and Play.Saved start
 * it from a save text. Play.Lines feeds scripted taps, pointer moves, touches between named
 * objects and waits, and returns the log lines they produce. Play.Show lists the screen as sprite
 * and button lines. Each test then reads the outcome through StageManager, PlateManager, save
 * data, Time.timeScale and objects found by name. MessageTests builds a Message by hand after a
 * clear.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
    static StageState Current
    {
        // The stage's state is kept as a number, so each test casts it to State before comparing.
        get { return StageManager.Instance.StageState; }
    }

    /// <summary>
    /// Drags the plate at x onto the slot at x + by, one pointer line a frame.
    /// </summary>
    static void Drag(float x, float by)
    {
        // The pointer travels only 0.6 of the offset before release. Going by the asserts, x
        // matches the slot index: Drag(4, -1) presses at 4, releases at 3.4, and the plate in slot
        // 4 trades places with slot 3. The 0.4 s wait lets the swap finish before the next drag.
        Play.Lines("press " + x + " 0", "drag " + x + " 0", "drag " + (x + by * 0.6f) + " 0", "release " + (x + by * 0.6f) + " 0", "wait 0.4");
    }

    /// <summary>
    /// Goes, waits for the ball to be released, and lets it land on the mouse.
    /// </summary>
    static void Clear(float delay)
    {
        // Waiting delay + 0.5 puts the ball's release behind us. Clear(3.7f) waits 4.2 s, the same
        // wait MessageTests uses before its touch.
        Play.Lines("tap Go", "wait " + (delay + 0.5f));
        // A touch between the mouse and the ball stands in for the ball landing on it.
        Play.Lines("touch Presoner Ball", "wait 0.1");
    }

    /// <summary>
    /// A hand's angle about z, in degrees from 0 to 360.
    /// </summary>
    static float Angle(string hand)
    {
        var q = GameObject.Find(hand).transform.rotation;
        // For a turn of θ about z, q.z = sin(θ/2) and q.w = cos(θ/2), so 2·atan2 gives θ, between
        // -360 and 360 degrees. Adding 360 and taking % 360 maps it into [0, 360): a turn of -167°
        // reads as 193.
        return (float)((2 * System.Math.Atan2(q.z, q.w) * 180 / System.Math.PI + 360) % 360);
    }

    static string[] Stars()
    {
        // Keeps the order in which Play.Show lists them, which the star asserts depend on.
        return Play.Show().Where(l => l.StartsWith("sprite Star")).ToArray();
    }

    [Fact]
    public void StageStartsWithItsPlatesBallMouseGoalClockAndOpening()
    {
        Play.Title(Play.Saved(26, new (int, int)[0]));
        Play.Lines("tap Start", "wait 1", "tap Stage3", "wait 0.5");
        var screen = Play.Show();
        // The stage number shows as two digit sprites, here 0 then 3.
        Assert.Contains("sprite Digit0 stage_0", screen);
        Assert.Contains("sprite Digit1 stage_3", screen);
        Play.Lines("wait 2.5");

        Assert.Equal(State.Replace, (State)Current.state);
        Assert.Equal(new[] { 7, 7, 7, 7, 11, 11, 7, 7, 7, 7 }, PlateManager.Instance.ToArray());
        Assert.NotNull(GameObject.Find("Ball"));
        Assert.NotNull(GameObject.Find("Presoner"));
        // The last argument of these float asserts is the number of decimal places compared.
        Assert.Equal(0.5f, GameObject.Find("Goal").transform.position.y, 3);
        Assert.Equal(193f, Angle("LongHand"), 1);
        Play.Lines("wait 2");
        Assert.Null(GameObject.Find("Opening"));
    }

    [Fact]
    public void AClickSkipsTheOpeningOnce()
    {
        Play.Title(Play.Saved(26, new (int, int)[0]));
        // A click during the opening skips straight to the Replace state without the 2.5 s wait.
        Play.Lines("tap Start", "wait 1", "tap Stage3", "wait 0.5", "press 20 5", "release 20 5");
        Assert.Equal(State.Replace, (State)Current.state);
        // The same click after Go leaves the state at Go, so it skips the opening only once.
        Play.Lines("tap Go", "press 20 5", "release 20 5");
        Assert.Equal(State.Go, (State)Current.state);
    }

    [Fact]
    public void DraggingPlatesSwapsThemCountsMovesAndFliesBalloons()
    {
        Play.Stage(3);
        Drag(4, -1);
        Assert.Equal(new[] { 7, 7, 7, 11, 7, 11, 7, 7, 7, 7 }, PlateManager.Instance.ToArray());
        // Each drag that moves plates adds one to handCount, and the hand digit follows.
        Assert.Equal(1, StageManager.Instance.handCount);
        Assert.Contains("sprite Digit0 hand_1", Play.Show());

        Drag(5, -1);
        Assert.Equal(new[] { 7, 7, 7, 11, 11, 7, 7, 7, 7, 7 }, PlateManager.Instance.ToArray());
        Assert.True(GameObject.Find("RedBalloon").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ColorBalloon.Fly"));
        Drag(4, -1);
        // The third drag flies the blue balloon, while the yellow one stays put.
        Assert.True(GameObject.Find("BlueBalloon").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ColorBalloon.Fly"));
        Assert.False(GameObject.Find("YellowBalloon").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ColorBalloon.Fly"));

        // To the right, the neighbour takes the block's first slot.
        Drag(2, 1);
        Assert.Equal(new[] { 7, 7, 11, 7, 11, 7, 7, 7, 7, 7 }, PlateManager.Instance.ToArray());
    }

    [Fact]
    public void MouseClimbsOnlyAPlateHigherThanTheOneItStandsOn()
    {
        // Stage 1: plate 13 in slot 4, plates 9 elsewhere.
        Play.Stage(1);
        var mouse = GameObject.Find("Presoner").GetComponent<Rigidbody2D>();
        // Assert.Empty checks that this script logs nothing.
        Assert.Empty(Play.Lines("tap Go", "wait 1", "touch Right Start2", "wait 0.1", "touch Right 0 0", "wait 0.1"));
        var running = mouse.velocity;
        Assert.Equal(StageManager.Instance.GetPresonerSpeed().x, running.x);

        // Going by the comment above, the mouse stands on a 9, so touching another 9 at slot 1
        // leaves the velocity as it was.
        Play.Lines("touch Up 1 0", "wait 0.1");
        Assert.Equal(running, mouse.velocity);
        // The 13 in slot 4 is higher, so the mouse climbs: the velocity becomes 0.2 across and the
        // stage's climbing speed upward.
        Play.Lines("touch Up 4 0", "wait 0.1");
        Assert.Equal(new Vector2(0.2f, StageManager.Instance.GetPresonerSpeed().y), mouse.velocity);
    }

    [Fact]
    public void GoRunsTheClockAndReleasesTheBallAfterTheDelay()
    {
        Play.Stage(3);
        Play.Lines("tap Go", "wait 3.5");
        Assert.Equal(State.Go, (State)Current.state);
        Assert.True(GameObject.Find("Wall").GetComponent<Collider2D>().enabled);
        // Compared to whole degrees; the long hand's angle follows the rest delay at 40 degrees a
        // unit plus 45.
        Assert.Equal(Current.GetRestDelay() * 40 + 45, Angle("LongHand"), 0);

        // At 3.8 s after Go the ball is released: the wall's collider goes off and the ball's
        // comes on.
        Play.Lines("wait 0.3");
        Assert.Equal(State.Going, (State)Current.state);
        Assert.False(GameObject.Find("Wall").GetComponent<Collider2D>().enabled);
        Assert.True(GameObject.Find("Ball").GetComponent<Collider2D>().enabled);
        Assert.True(GameObject.Find("Bird").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Clock.Pop"));
    }

    [Fact]
    public void BallOnTheMouseClearsWithStarsAndSaves()
    {
        string prefs = Play.Stage(3);
        Drag(4, -1);
        Drag(5, -1);
        Clear(3.7f);
        Play.Lines("wait 1.5");

        Assert.True(Current.IsClear);
        // Two of three stars are lit after a clear in two moves.
        Assert.Equal(new[] { "sprite Star1 clear_star1", "sprite Star2 clear_star2", "sprite Star3 clear_star3_off" }, Stars());
        // The save text must hold this key and value.
        Assert.Contains("\"3\":2", Play.Prefs(prefs));
        // It must also hold the plates as saved history, each followed by an underscore.
        Assert.Contains("7_7_7_11_11_7_7_7_7_7_", Play.Prefs(prefs));
        Assert.True(MusicManager.IsPlaying());
    }

    [Fact]
    public void MouseAtTheGoalFails()
    {
        Play.Stage(3);
        Play.Lines("tap Go", "wait 1", "touch Presoner Goal", "wait 0.1");

        Assert.True(Current.IsGameover);
        var screen = Play.Show();
        Assert.Contains("sprite FailView result_fail", screen);
        Assert.DoesNotContain("button Next", screen);
        Assert.Contains("button Retry", screen);
    }

    [Fact]
    public void ResultButtonsGoOnRetryAndLeave()
    {
        Play.Stage(3);
        Clear(3.7f);
        // Next leads to stage 4, back in Replace.
        Play.Lines("wait 1.5", "tap Next", "wait 3");
        Assert.Equal(4, StageManager.Instance.currentStage);
        Assert.Equal(State.Replace, (State)Current.state);

        // Retry after a failure stays on the same stage.
        Play.Lines("tap Go", "wait 1", "touch Presoner Goal", "wait 1.5", "tap Retry", "wait 3");
        Assert.Equal(4, StageManager.Instance.currentStage);
        Assert.Equal(State.Replace, (State)Current.state);

        // Stage 4 is cleared with a longer wait than stage 3.
        Clear(4.5f);
        Play.Lines("wait 1.5", "tap Select", "wait 1");
        // Select returns to the stage list on its first page, with stage 4 on it.
        Assert.Contains("sprite Page0 pointer_on", Play.Show());
        Assert.Contains("button Stage4", Play.Show());

        Play.Lines("tap Stage4", "wait 3");
        Clear(4.5f);
        Play.Lines("wait 1.5", "tap Home", "wait 1");
        Assert.Contains("button Start", Play.Show());
    }

    [Fact]
    public void MovieOfTheRecordingPlaysOnceTheMusicEnds()
    {
        Play.Stage(3);
        Play.Lines("tap Go", "wait 1");
        // Recording starts with Go.
        Assert.True(Everyplay.SharedInstance.IsRecording());
        Play.Lines("touch Presoner Goal", "wait 1");
        Assert.Contains("button Movie off", Play.Show());

        // Three seconds after the failure the recording has stopped. Tapping Movie then logs one
        // line with the stage, no success and score 0.
        Play.Lines("wait 3");
        Assert.False(Everyplay.SharedInstance.IsRecording());
        Assert.Equal(new[] { "Everyplay: play last recording (success=False, stage=3, score=0)" }, Play.Lines("tap Movie"));
    }

    [Fact]
    public void PauseStopsTimeAndEachButtonLeavesIt()
    {
        Play.Stage(3);
        Play.Lines("tap Go", "wait 1", "tap Pause");
        // Pause freezes time, and the Go button shows as off.
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("button Go off", Play.Show());
        Play.Lines("tap Play");
        Assert.Equal(1f, Time.timeScale);

        // Escape toggles the pause the same way.
        Play.Lines("key Escape", "wait 1");
        Assert.Equal(0f, Time.timeScale);
        Play.Lines("key Escape");
        Assert.Equal(1f, Time.timeScale);

        // Retry, Stage and Home each leave the pause and go where they would from the result
        // screen.
        Play.Lines("tap Pause", "tap Retry", "wait 3");
        Assert.Equal(State.Replace, (State)Current.state);
        Play.Lines("tap Go", "wait 1", "tap Pause", "tap Stage", "wait 1");
        Assert.Contains("sprite Page0 pointer_on", Play.Show());

        Play.Lines("tap Stage3", "wait 3", "tap Go", "wait 1", "tap Pause", "tap Home", "wait 1");
        Assert.Contains("button Start", Play.Show());
    }

    [Fact]
    public void RapidCyclesTheSpeeds()
    {
        Play.Stage(3);
        // Starting from 1, each tap moves to 1.5, then 2, then back to 1, and both the sprite and
        // the time scale follow.
        foreach (var speed in new[] { "1.5", "2", "1" })
        {
            Play.Lines("tap Rapid");
            Assert.Contains("sprite Rapid fast_" + speed, Play.Show());
            // Parsing with the invariant culture reads "1.5" the same on any machine.
            Assert.Equal(float.Parse(speed, System.Globalization.CultureInfo.InvariantCulture), Time.timeScale);
        }
    }

    [Fact]
    public void SaveLoadsBackAtTheNextStart()
    {
        string prefs = Play.Stage(3);
        Clear(3.7f);
        Play.Lines("wait 1");

        // Restarting from the saved text shows what the clear stored.
        Play.Title(prefs);
        // A clear in no moves stores high score 3, hand count 0 and the plates as they started.
        Assert.Equal(3, Game.Instance.SaveData.HighScore(3));
        Assert.Equal(new[] { 7, 7, 7, 7, 11, 11, 7, 7, 7, 7 }, Game.Instance.SaveData.History(3));
        Assert.Equal(0, Game.Instance.SaveData.HandCount(3));
        Assert.Equal(54, Game.Instance.SaveData.UnlockedStage);
    }

    [Fact]
    public void WinningRunPlaysTheSavedStagesThenTheStaffRollThenTheSplash()
    {
        Play.Stage(54, Play.Saved(54, new[] { (1, 3) }, (1, new[] { 13, 9, 9, 9, 9, 9, 9, 9, 9, 9 })));
        // Stage 54 needs the longest wait of the stages tested.
        Clear(5.9f);
        Play.Lines("wait 1.5", "tap Home", "wait 0.5");
        // Home after this clear replays saved stage 1 at double speed with its saved plates.
        Assert.Equal(1, StageManager.Instance.currentStage);
        Assert.Equal(2f, Time.timeScale);
        Assert.Equal(new[] { 13, 9, 9, 9, 9, 9, 9, 9, 9, 9 }, PlateManager.Instance.ToArray());

        // After the replay the game returns to stage 54.
        Play.Lines("wait 3", "touch Presoner Ball", "wait 1");
        Assert.Equal(54, StageManager.Instance.currentStage);
        // Parting the mouse from the ball and touching again brings the staff roll at normal
        // speed.
        Play.Lines("part Presoner Ball", "wait 5", "touch Presoner Ball", "wait 1");
        Assert.Equal(State.StaffRoll, (State)Current.state);
        Assert.Equal(1f, Time.timeScale);

        Play.Lines("wait 9");
        // The splash follows about nine seconds later, then the title.
        Assert.NotNull(GameObject.Find("SplashController"));
        Play.Lines("wait 5");
        Assert.Contains("button Start", Play.Show());
    }
}

public class MessageTests
{
    [Fact]
    public void MessageTellsTheStarsOrTheFailure()
    {
        Play.Stage(3);
        Play.Lines("tap Go", "wait 4.2", "touch Presoner Ball", "wait 0.1");
        // Build.Add sets the component's fields from name and value pairs, here the label the
        // message writes to.
        var label = Build.Add<GUIText>(Build.Object("Message"));
        var message = Build.Add<Message>(label.gameObject, "label", label);

        message.ShowClear();
        // After a clear in no moves the text names three stars.
        Assert.Equal("Clear!: ☆×3", label.text);
        message.ShowGameover();
        Assert.Equal("Failed!", label.text);
        message.Hide();
        Assert.Equal("", label.text);
    }
}
