/*
 * Walks the title flow: splash, top view, quit confirm, help pages, stage select, first-time help,
 * score labels, social messages, staff roll, sound toggle and wipe. Most tests start from a save
 * built by Play.Saved with stages up to 26 unlocked. They read the screen through "show" lines
 * such as "button Start off" or "sprite Page1 pointer_on". A trailing "off" appears on buttons
 * behind a dialog or on locked stages. Preferences are restarted on the same file where
 * persistence across starts is checked.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TitleTests
{
    static string Saved(params (int stage, int stars)[] scores)
    {
        return Play.Saved(26, scores);
    }

    static int HelpPage()
    {
        var help = Object.FindObjectOfType<HelpViewController>();
        // Pages are 1366 wide, so the offset is divided and rounded to the nearest page: an offset
        // of 2732 gives 2732/1366 + 0.5 = 2.5, which truncates to page 2.
        return (int)(help.GetComponentInChildren<UIScrollView>().GetComponent<UIPanel>().clipOffset.x / 1366f + 0.5f);
    }

    [Fact]
    public void StartShowsTheSplashThenLoadsTheSaveAndShowsTheTopView()
    {
        // At 1 s only the splash is up; by 5 s the save is loaded and the top view shows Start.
        Play.Start(Saved((1, 3)));
        Assert.DoesNotContain("button Start", Play.Lines("wait 1", "show"));

        var screen = Play.Lines("wait 4", "show");
        Assert.True(Game.Instance.IsLoaded);
        Assert.Equal(3, Game.Instance.SaveData.HighScore(1));
        Assert.Contains("button Start", screen);
    }

    [Fact]
    public void BackKeyOnTheTopViewOpensTheQuitConfirm()
    {
        Play.Title();
        // Escape disables Start behind the quit dialog. Cancel prints nothing and requests no
        // quit.
        var screen = Play.Lines("key Escape", "show");
        Assert.Contains("button Start off", screen);
        Assert.Contains("button Quit", screen);
        Assert.Empty(Play.Lines("tap Cancel", "wait 0.5"));
        screen = Play.Show();
        Assert.Contains("button Start", screen);
        Assert.DoesNotContain("sprite Dialog quit_dialog", screen);
        Assert.False(Host.QuitRequested);

        // It opens again after a cancel, and stays open.
        Assert.Contains("button Quit", Play.Lines("key Escape", "wait 1", "show"));
        Play.Lines("tap Quit");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void HelpPagesStopAtBothEndsAndUseTheLanguagesSprites()
    {
        var culture = CultureInfo.CurrentUICulture;
        // Forcing English selects the english help sprites checked below; the finally restores the
        // culture for the other tests.
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        try
        {
            Play.Title();
            Play.Lines("tap Help", "wait 1");
            Assert.Equal(0, HelpPage());
            Play.Lines("tap Previous");
            Assert.Equal(0, HelpPage());
            // Eight Next taps from page 0 stop at the last page, 6, just as Previous stops at page
            // 0.
            for (int i = 0; i < 8; i++)
            {
                Play.Lines("tap Next");
            }
            Assert.Equal(6, HelpPage());
            Play.Lines("tap Previous");
            Assert.Equal(5, HelpPage());
            Assert.Contains(Play.Show(), l => l.StartsWith("sprite Title help_english_title"));

            Play.Lines("tap Cancel", "wait 1");
            Assert.Contains("button Start", Play.Show());
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
    }

    [Fact]
    public void StageSelectShowsPagesStarsAndLockedStages()
    {
        Play.Title(Saved((1, 3), (2, 1), (10, 2)));
        // The suggested stage, 11, is on page 1: its stages only are on screen.
        var screen = Play.Lines("tap Start", "wait 1", "show");
        Assert.Contains("sprite Page1 pointer_on", screen);
        Assert.Equal(Enumerable.Range(10, 9).Select(n => "button Stage" + n), screen.Where(l => l.StartsWith("button Stage")));
        Assert.Equal(2, Stars(screen));
        // A tap on a button not on screen prints "no button" and does nothing.
        Assert.Equal(new[] { "no button Stage26" }, Play.Lines("tap Stage26"));

        // Page 2 holds 19–27. Unlocked stage 26 shows its number, and locked stage 27 is disabled
        // and shows not_clear.
        screen = Play.Lines("tap Next", "show");
        Assert.Contains("sprite Page2 pointer_on", screen);
        Assert.Contains("button Stage26", screen);
        Assert.Contains("button Stage27 off", screen);
        Assert.Equal(new[] { "sprite Number clear_26", "sprite Number not_clear" },
            screen.SkipWhile(l => l != "button Stage26").Where(l => l.StartsWith("sprite Number")).Take(2));
        Assert.Equal(new[] { "no button Stage27" }, Play.Lines("tap Stage27"));

        // Next from the last page wraps to page 0, showing the 3 + 1 stars of stages 1 and 2. The
        // page pointer then jumps straight to a page.
        screen = Play.Lines("tap Next", "show");
        Assert.Contains("sprite Page0 pointer_on", screen);
        Assert.Equal(3 + 1, Stars(screen));
        Play.Lines("tap Previous");
        Assert.Contains("sprite Page2 pointer_on", Play.Show());
        Play.Lines("tap Page1");
        Assert.Contains("sprite Page1 pointer_on", Play.Show());

        Play.Lines("key Escape", "wait 1");
        Assert.Contains("button Start", Play.Show());
    }

    static int Stars(System.Collections.Generic.List<string> screen)
    {
        return screen.Count(l => l == "sprite Star1 star" || l == "sprite Star2 star" || l == "sprite Star3 star");
    }

    [Fact]
    public void FirstStageSelectShowsTheHelpOnceAcrossStarts()
    {
        // A fresh preferences file shows the help over disabled stage buttons on the first stage
        // select. Restarting on the same file skips the help.
        string prefs = Play.Title();
        Play.Lines("tap Start", "wait 1.2");
        Assert.Contains("button Stage1 off", Play.Show());
        Assert.Contains("sprite Background help_background", Play.Show());
        Play.Lines("tap Cancel", "wait 0.5");
        Assert.Contains("button Stage1", Play.Show());
        Assert.DoesNotContain(Play.Show(), l => l.StartsWith("sprite Background"));

        Play.Title(prefs);
        Play.Lines("tap Start", "wait 1.2");
        Assert.Contains("button Stage1", Play.Show());
    }

    [Fact]
    public void ScoreLabelsShowTheTotalAndTheMaximum()
    {
        Play.Title(Saved((1, 3), (2, 1), (10, 2)));
        var digits = Play.Show().Where(l => l.StartsWith("sprite Digit")).Select(l => l.Split(' ')[2]);

        // Two three-digit labels: the total 006 is 3 + 1 + 2, and 162 equals 54 stages times 3
        // stars.
        Assert.Equal(new[] { "score_0", "score_0", "score_6", "score_1", "score_6", "score_2" }, digits);
    }

    [Fact]
    public void SocialSignsInAfterASecondAndShowsItsScreens()
    {
        Play.Start(Saved((1, 3)));
        // Nothing prints until the title exists. Sign-in is refused between 0.8 and 1.2 s later,
        // and each social button then reports that nobody is signed in.
        while (Object.FindObjectOfType<TitleController>() == null)
        {
            Assert.Empty(Play.Lines("wait 0.1"));
        }
        Assert.Empty(Play.Lines("wait 0.8"));
        Assert.Equal(new[] { "Social: sign-in refused" }, Play.Lines("wait 0.4"));

        Assert.Equal(new[] { "Social: nobody is signed in, no achievements to show" }, Play.Lines("tap Achievement"));
        Assert.Equal(new[] { "Social: nobody is signed in, no leaderboard to show" }, Play.Lines("tap Leaderboard"));
        Assert.Contains("Social: nobody is signed in, score 3 for totalScore not reported", Play.Lines("tap Start"));
    }

    [Fact]
    public void StaffRollShowsOnceUnderItsView()
    {
        Play.Title();
        // Two taps leave one staff roll under the view.
        Play.Lines("tap StaffRoll", "tap StaffRoll");

        var view = Object.FindObjectOfType<TopViewController>().transform.Find("StaffRollView");
        Assert.Equal(1, view.childCount);
    }

    [Fact]
    public void SoundToggleIsKeptInThePreferences()
    {
        string prefs = Play.Title();
        // Sound off sets the volume to 0. PlayerPrefs.Save writes it to the file, so the restart
        // on the same file still shows it off.
        Play.Lines("tap Sound");
        Assert.Contains("sprite Sound sound_off", Play.Show());
        Assert.Equal(0f, AudioListener.volume);
        PlayerPrefs.Save();

        Play.Title(prefs);
        Assert.Contains("sprite Sound sound_off", Play.Show());
        Play.Lines("tap Sound");
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void WipeCoversEachSwitchAndHidesWhenItsClipEnds()
    {
        Play.Title(Saved());
        // The wipe shows with a captured texture during the switch to stage 3. Once its clip ends
        // it hides, and the capture is destroyed, which the Unity null check at the end confirms.
        var wipeBase = GameObject.Find("WipeView").transform.Find("Base").gameObject;
        Assert.False(wipeBase.activeSelf);

        Play.Lines("tap Start", "wait 1", "tap Stage3", "wait 0.2");
        Assert.True(wipeBase.activeSelf);
        Assert.True(GameObject.Find("WipeView").transform.Find("WipeCamera").gameObject.activeSelf);
        var capture = wipeBase.GetComponent<MeshRenderer>().material.mainTexture;
        Assert.NotNull(capture);

        Play.Lines("wait 0.5");
        Assert.False(wipeBase.activeSelf);
        Assert.Null(wipeBase.GetComponent<MeshRenderer>().material.mainTexture);
        Assert.True(capture == null);
    }
}
