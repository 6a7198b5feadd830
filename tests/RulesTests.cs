/*
 * Exercises plate selection, goal heights, level grouping, item behaviour and the debug answer
 * search. Each test drives the game through Play's device lines and then reads state from the
 * StageManager, PlateManager and StageState singletons. Each test builds its own world with
 * Play.Stage or Play.Start, so the tests share statics and the console and depend on the
 * assembly's disabled parallelization. Time moves only on "wait" lines, so each assertion comes
 * after the wait that lets a fade, animation or physics step finish.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests
{
    /// <summary>
    /// A selected plate's marker has faded to the selected colour, which has no blue.
    /// </summary>
    static bool Selected(int slot)
    {
        // Reads the colour of the first SpriteRenderer under the plate in that slot, so the
        // callers wait 0.5 s after a tap before checking, to let the fade finish.
        return PlateManager.Instance.PlacedPlates[slot].GetComponentInChildren<SpriteRenderer>().material.color.b == 0;
    }

    [Fact]
    public void SelectionStopsAtFixedPlatesAndTheBlockSwapsWithItsNeighbour()
    {
        // Stage 5-6: slots 4 and 9 are fixed.
        Play.Stage(42);
        // Slot 4 is fixed, so tapping it selects nothing; the check runs over all ten slots.
        Play.Lines("press 4 0", "release 4 0", "wait 0.5");
        Assert.DoesNotContain(Enumerable.Range(0, 10), Selected);

        // A selection from 6 toward 2 stops before fixed slot 4, so only slots 5 and 6 end up
        // selected.
        Play.Lines("press 6 0", "release 6 0", "press 2 0", "release 2 0", "wait 0.5");
        Assert.Equal(new[] { 5, 6 }, Enumerable.Range(0, 10).Where(Selected));

        // The block (6,3) in slots 5–6 moves one slot right, and the 3 from slot 7 drops into slot
        // 5. That gives 3,6,3 in slots 5–7, the stage's answer layout, and the selection clears.
        Play.Lines("press 6 0", "drag 6 0", "drag 6.6 0", "release 6.6 0", "wait 0.5");
        Assert.Equal(new[] { 3, 3, 3, 6, 105, 3, 6, 3, 3, 105 }, PlateManager.Instance.ToArray());
        Assert.Equal(1, StageManager.Instance.handCount);
        Assert.DoesNotContain(Enumerable.Range(0, 10), Selected);

        // A second tap at x = 20 lies beyond every plate and leaves nothing selected.
        Play.Lines("press 1 0", "release 1 0", "press 20 0", "release 20 0", "wait 0.5");
        Assert.DoesNotContain(Enumerable.Range(0, 10), Selected);
    }

    [Fact]
    public void GoalHeightLevelsAndTheWrapAfterTheLastStage()
    {
        // Any stage will do here; currentStage is then set directly to ask for other stages' goal
        // heights.
        Play.Stage(3);
        var manager = StageManager.Instance;
        manager.currentStage = 23;
        Assert.Equal(-2.1f, manager.GetGoalY());
        // Stages 42 and 43 are both in level 5 yet have different goal heights, so the height is
        // chosen per stage and not per level.
        manager.currentStage = 42;
        Assert.Equal(-1.5f, manager.GetGoalY());
        manager.currentStage = 43;
        Assert.Equal(-2f, manager.GetGoalY());

        // Levels group nine stages: 9 is the last of level 1, 10 opens level 2, and 54 closes
        // level 6.
        Assert.Equal(1, StageManager.Level(9));
        Assert.Equal(2, StageManager.Level(10));
        Assert.Equal(6, StageManager.Level(54));

        manager.currentStage = 54;
        // GoNext from the last stage, 54, wraps to stage 1. The 3 s wait lets stage 1's plates
        // come in with its 13 in slot 4.
        manager.GoNext();
        Assert.Equal(1, manager.currentStage);
        Play.Lines("wait 3");
        Assert.Equal(new[] { 9, 9, 9, 9, 13, 9, 9, 9, 9, 9 }, PlateManager.Instance.ToArray());
    }
}

public class ItemTests
{
    /// <summary>
    /// Returns null once the item has been destroyed, which the cheese and bomb checks depend on.
    /// </summary>
    static GameObject Item(string name)
    {
        return GameObject.Find(name);
    }

    [Fact]
    public void ItemsAreCreatedAndStartedOnGo()
    {
        // Stage 6-5: a jack under slot 4 after 1 s, cheese, and a killer after 2.2 s.
        Play.Stage(50);
        // The items sit under "Items" in creation order, and the killer stays at rest until Go.
        Assert.Equal(new[] { "Jack", "Cheese", "Killer" },
            GameObject.Find("Items").transform.Cast<Transform>().Select(t => t.name));
        Assert.Equal(Vector2.zero, Item("Killer").GetComponent<Rigidbody2D>().velocity);

        // Two seconds after Go, the jack (due at 1 s) is working under slot 4.
        Play.Lines("tap Go", "wait 2");
        Assert.True(PlateManager.Instance.PlacedPlates[4].isJacking);
        Assert.True(Item("Jack").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Jack.Work"));
        // The jack lifts its plate by the body's rise, rounded.
        Assert.Equal(0.3f, PlateManager.Instance.PlacedPlates[4].transform.position.y, 3);
        // At 2.5 s, past the killer's 2.2 s delay, it moves left at 2 units per second.
        Play.Lines("wait 0.5");
        Assert.Equal(new Vector2(-2, 0), Item("Killer").GetComponent<Rigidbody2D>().velocity);

        // A killer touching the ball ends the stage as game over.
        Play.Lines("wait 1.5", "touch Killer Ball", "wait 0.1");
        Assert.True(StageManager.Instance.StageState.IsGameover);
    }

    [Fact]
    public void BombSpringAndCheeseAnswerTheirContacts()
    {
        // Stage 4-8: cheese and springs.
        Play.Stage(35);
        var spring = Item("Spring");
        // After 6.5 s the spring falls under gravity. A contact turns it into a trigger and sets
        // gravity to 0, so it stays in place.
        Play.Lines("tap Go", "wait 6.5");
        Assert.Equal(1f, spring.GetComponent<Rigidbody2D>().gravityScale);
        Play.Lines("touch Spring 2 0", "wait 0.1");
        Assert.True(spring.GetComponent<Collider2D>().isTrigger);
        Assert.Equal(0f, spring.GetComponent<Rigidbody2D>().gravityScale);

        // The ball is set to fall at 3 units per second, placed 1 above the spring and touched. It
        // is then moved to 2 above, so the press ends at a gap of 1.
        Item("Ball").GetComponent<Rigidbody2D>().velocity = new Vector2(0, -3);
        Item("Ball").transform.position = spring.transform.position + new Vector3(0, 1, 0);
        Play.Lines("touch Spring Ball", "wait 0.1");
        Item("Ball").transform.position = spring.transform.position + new Vector3(0, 2, 0);
        Play.Lines("wait 0.1");
        // Pressed only to a gap of 1, a shallow press: it launches at half the ball's fall speed.
        Assert.Equal(1.5f, Item("Ball").GetComponent<Rigidbody2D>().velocity.y);

        var cheese = Item("Cheese");
        // The cheese's contact puts the Presoner into Eat. 1.2 s later the cheese is destroyed
        // (the Unity null check) and the Presoner runs again.
        Play.Lines("touch Cheese Presoner", "wait 0.1");
        Assert.Equal(PresonerState.Eat, (PresonerState)Item("Presoner").GetComponent<Presoner>().state);
        Play.Lines("wait 1.2");
        Assert.True(cheese == null);
        Assert.Equal(PresonerState.Run, (PresonerState)Item("Presoner").GetComponent<Presoner>().state);

        // Stage 3-1: a bomb of delay 2 beside the ball's path.
        Play.Stage(19);
        var bom = Item("Bom");
        Assert.Contains("sprite Digit0 delay_2", Play.Show());
        // The ball's touch starts the countdown. The digit steps from 2 to 1 after 0.6 s, and 0.6
        // s later the bomb is Gone and its blast is printed.
        Play.Lines("tap Go", "wait 3.6", "touch Bom Ball", "wait 0.6");
        Assert.Contains("sprite Digit0 delay_1", Play.Show());
        var log = Play.Lines("wait 0.6");
        Assert.Equal(BomState.Gone, (BomState)bom.GetComponent<Bom>().state);
        // The ball is 2.09 away: 50000 less 20000 for each unit.
        Assert.Contains(log, l => l.StartsWith("distance=2.09") && l.Contains("power=8200"));
    }
}

public class DebugModeTests
{
    static StageState Current
    {
        get { return StageManager.Instance.StageState; }
    }

    [Fact]
    public void SearchPlaysEveryCandidateAndWritesOutTheOnesThatClear()
    {
        // Stage 1's answer: the 13 from slot 4 moved to slot 0.
        int[] answer = { 13, 9, 9, 9, 9, 9, 9, 9, 9, 9 };
        Play.Stage(1);
        StageManager.Instance.SearchAnswers();
        var log = new System.Collections.Generic.List<string>();
        // Each run waits 6.5 s, then touches the Ball to clear only on the answer layout, or the
        // Goal otherwise. The 20-run cap keeps the loop from spinning if the search never ends.
        for (int runs = 0; Current.isSearchingAnswer && runs < 20; runs++)
        {
            Play.Lines("wait 6.5");
            string target = PlateManager.Instance.ToArray().SequenceEqual(answer) ? "Ball" : "Goal";
            log.AddRange(Play.Lines("touch Presoner " + target, "wait 0.1", "part Presoner " + target));
        }

        // Only the clearing layout is written out; stage 1's starting layout is absent from the
        // log.
        Assert.False(Current.isSearchingAnswer);
        Assert.Contains("===== Searching Answer =====", log);
        Assert.Contains("13,9,9,9,9,9,9,9,9,9,", log);
        Assert.DoesNotContain("9,9,9,9,13,9,9,9,9,9,", log);
    }

    static (StageManager, StageState) HiddenStage()
    {
        // Passing true includes inactive children, so the stage objects are found before
        // BattleController is shown.
        var root = GameObject.Find("BattleController");
        return (root.GetComponentsInChildren<StageManager>(true)[0], root.GetComponentsInChildren<StageState>(true)[0]);
    }

    [Fact]
    public void AnswerAutorunAndRepeatHoldOnlyInTheBattleScene()
    {
        Play.Start();
        // With Battle loaded on top of Main, activating its root resets isAnswer and isAutorun to
        // false.
        Application.LoadLevelAdditiveAsync("Battle");
        Host.Frame();
        var (manager, state) = HiddenStage();
        manager.isAnswer = true;
        state.isAutorun = true;
        manager.transform.parent.gameObject.SetActive(true);
        Assert.False(manager.isAnswer);
        Assert.False(state.isAutorun);

        // With Battle as the main scene and a Game created, the same flags survive. The resume
        // calls then start stage 1.
        Scenes.Setup();
        Application.LoadLevel("Battle");
        Application.LoadLevelAdditiveAsync("Main");
        Host.Frame();
        Game.Create();
        (manager, state) = HiddenStage();
        manager.isAnswer = true;
        state.isAutorun = true;
        Build.Set(state, "isRepeat", true);
        var controller = Object.FindObjectOfType<BattleController>();
        controller.OnLSWillResume(new BattleParameter { stage = 1 }, ok => { });
        controller.OnLSResume();
        Play.Lines("wait 3");
        // The answer flag lays out stage 1's answer, and autorun has already moved the state to
        // Go.
        Assert.Equal(new[] { 13, 9, 9, 9, 9, 9, 9, 9, 9, 9 }, PlateManager.Instance.ToArray());
        Assert.Equal(State.Go, (State)Current.state);

        // After the clear, the repeat flag sends the same stage 1 back to Opening and records 3
        // stars.
        Play.Lines("wait 4", "touch Presoner Ball", "wait 0.1");
        Assert.Equal(State.Opening, (State)Current.state);
        Assert.Equal(1, manager.currentStage);
        Assert.Equal(3, Game.Instance.SaveData.HighScore(1));
    }
}
