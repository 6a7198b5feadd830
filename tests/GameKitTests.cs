/*
 * Tests GameKit's services inside the Host simulation. Host.RegisterScene maps a scene name to a
 * builder, Application.LoadLevel loads one, and Host.Run and Host.Frame advance time.
 * ProbeController writes each lifecycle call to a static log shared by all instances, and its
 * static switches decide how it answers a resume request. ProbeRequest finishes on its fourth
 * poll. The tests check controller switching, task chains and delays, time-slice requests, object
 * services, dialogs, the loading label, the fade cover and captions.
 */
using System;
using System.Collections.Generic;
using GameKit;
using UnityEngine;
using Xunit;

/// <summary>
/// A controller that records its calls and answers OnLSWillResume as told.
/// </summary>
public class ProbeController : Controller
{
    /// <summary>
    /// These fields are static, so they carry over between tests: Locate resets Calls, Accept and
    /// Defer, but not Pending.
    /// </summary>
    public static readonly List<string> Calls = new List<string>();
    public static bool Accept = true;
    public static Action<bool> Pending;
    public static bool Defer;

    public override void OnLSWillResume(object parameterObject, Action<bool> completion)
    {
        // Entries are prefixed with the game object's name, "First" or "Second", which is what the
        // order asserts check.
        Calls.Add(name + ".WillResume");
        if (Defer)
        {
            // Keeps the completion so the test can answer later; the switch stays open until then.
            Pending = completion;
        }
        else
        {
            completion(Accept);
        }
    }

    public override void OnLSResume() { Calls.Add(name + ".Resume"); }
    public override void OnLSStop() { Calls.Add(name + ".Stop"); }
    public override void OnLSDestroy() { Calls.Add(name + ".Destroy"); }
}

public class ProbeRequest : TimeSliceTaskRequest
{
    public int polls;

    public ProbeRequest(Action<TimeSliceTaskResponse> completeAction)
    {
        REQUESTTAG = "Probe";
        // The test expects this tag back on the response handed to the completion.
        tag = "probe-1";
        this.completeAction = completeAction;
    }

    public override void doRequest() { }

    public override bool isDone()
    {
        response = new ProbeResponse();
        // Counts polls and finishes on the fourth: 1, 2 and 3 give false, 4 gives true. A response
        // is made on every poll.
        return ++polls > 3;
    }
}

public class ProbeResponse : TimeSliceTaskResponse
{
}

public class GameKitTests
{
    static LocateService Locate()
    {
        ProbeController.Calls.Clear();
        ProbeController.Accept = true;
        ProbeController.Defer = false;
        Host.Reset();
        // The Root scene builds a LocateService whose controller names pair by index with scene
        // names, starting on First.
        Host.RegisterScene("Root", () => Build.Add<LocateService>(Build.Object("Services"),
            "controllerNameList", new List<string> { "First", "Second" },
            "sceneNameList", new List<string> { "FirstScene", "SecondScene" },
            "firstController", "First"));
        Host.RegisterScene("FirstScene", () => Build.Add<ProbeController>(Build.Object("First")));
        Host.RegisterScene("SecondScene", () => Build.Add<ProbeController>(Build.Object("Second")));
        Application.LoadLevel("Root");
        // 0.2 s is enough for Root and the first controller to come up.
        Host.Run(0.2f);
        return ServiceUtil.Service<LocateService>();
    }

    [Fact]
    public void LocateServiceSwitchesControllersInOrder()
    {
        var locate = Locate();
        bool? result = null;
        locate.switchController("Second", null, ok => result = ok);
        Host.Run(0.2f);

        Assert.True(result);
        // The first two entries come from First starting. Second's request comes before First
        // stops, and First is destroyed last.
        Assert.Equal(new[] { "First.WillResume", "First.Resume", "Second.WillResume", "First.Stop", "Second.Resume", "First.Destroy" },
            ProbeController.Calls);
        Assert.Null(GameObject.Find("First"));
        Assert.NotNull(GameObject.Find("Second"));
    }

    [Fact]
    public void LocateServiceRollsBackARefusalAndDropsASwitchWhileOneRuns()
    {
        var locate = Locate();
        // A refusal ends the switch with false and leaves First in place.
        ProbeController.Accept = false;
        bool? refused = null;
        locate.switchController("Second", null, ok => refused = ok);
        Host.Run(0.2f);
        Assert.False(refused);
        Assert.Null(GameObject.Find("Second"));
        Assert.NotNull(GameObject.Find("First"));

        ProbeController.Defer = true;
        locate.switchController("Second", null, ok => { });
        Host.Run(0.2f);
        bool dropped = true;
        // A switch asked for while another is open is dropped, so its callback never runs and
        // dropped stays true.
        locate.switchController("First", null, ok => dropped = false);
        Host.Run(0.2f);
        Assert.True(locate.isSwitching);
        // Answering the deferred request for Second ends the open switch.
        ProbeController.Pending(true);
        Assert.False(locate.isSwitching);
        Assert.True(dropped);
        Assert.NotNull(GameObject.Find("Second"));
    }

    [Fact]
    public void TaskChainRunsInOrderAndWaitsAfterEachAction()
    {
        Play.Start();
        var log = new List<string>();
        var service = ServiceUtil.Service<TaskChainService>();
        var chain = service.TaskQueue();
        // "a" runs at once, then the chain waits 0.5 s before "b"; "b" and "c" have no wait
        // between them.
        chain.Add(() => log.Add("a"), 0.5f);
        chain.Add(() => log.Add("b"), 0);
        chain.Add(() => log.Add("c"), 0);
        service.doTaskChain(chain);
        DelayTask.Request(() => log.Add("delayed"), 1f);

        Assert.Equal(new[] { "a" }, log);
        Host.Run(0.4f);
        Assert.Equal(new[] { "a" }, log);
        Host.Run(0.2f);
        Assert.Equal(new[] { "a", "b", "c" }, log);
        // With time scale 0 the delayed task cannot advance. 0.6 s have passed by then, and the
        // 0.5 s after restoring the scale bring scaled time to 1.1, past its 1 s delay.
        Time.timeScale = 0;
        Host.Run(1f);
        Assert.Equal(3, log.Count);
        Time.timeScale = 1;
        Host.Run(0.5f);
        Assert.Equal("delayed", log[3]);
    }

    [Fact]
    public void TimeSliceTaskIsRunningUntilItsCompletionHasRun()
    {
        Play.Start();
        var service = ServiceUtil.Service<TimeSliceTaskService>();
        TimeSliceTaskResponse received = null;
        bool runningInCompletion = false;
        var request = new ProbeRequest(response =>
        {
            received = response;
            runningInCompletion = service.hasRequest("Probe");
        });
        service.sendRequest(request);

        Assert.True(service.hasRequest("Probe"));
        Host.Run(0.1f);
        // After 0.1 s the request has been polled too few times to finish; 0.2 s is enough.
        Assert.Null(received);
        Host.Run(0.1f);
        Assert.Equal("probe-1", received.tag);
        // The request still counts as running inside its own completion and only drops out after
        // it.
        Assert.True(runningInCompletion);
        Assert.False(service.hasRequest("Probe"));
    }

    [Fact]
    public void ServicesCloneReparentAndReleaseObjects()
    {
        Play.Start();
        var prefabs = ServiceUtil.Service<GKUIPrefabService>();
        var objects = ServiceUtil.Service<GameObjectService>();
        // An unknown prefab name gives null.
        Assert.Null(prefabs.GKUIPrefab("Nothing"));
        var prefab = prefabs.GKUIPrefab("GKUICoveredUI");
        prefab.transform.localPosition = new Vector3(1, 2, 0);

        var parent = Build.Object("Parent", null, 10, 0);
        var clone = objects.CreateGameObject(prefab, parent);
        Assert.Equal(parent.transform, clone.transform.parent);
        // The clone keeps the prefab's (1, 2, 0) as a local offset under the parent at x 10,
        // giving (11, 2, 0).
        Assert.Equal(new Vector3(11, 2, 0), clone.transform.position);
        var other = objects.CreateGameObject(prefab, new Vector3(5, 5, 0));
        objects.BelongToParentGameObject(other, parent);
        // Here the world position (5, 5, 0) is kept as a local offset under the parent at x 10,
        // giving (15, 5, 0).
        Assert.Equal(new Vector3(15, 5, 0), other.transform.position);

        Build.Add<UILabel>(other);
        objects.SetActiveWithAllChild(parent, false);
        Assert.False(clone.activeSelf);
        // Children without a UILabel are destroyed, which shows after a frame: the destroyed clone
        // compares equal to null.
        objects.RemoveAllChildWithout<UILabel>(parent);
        Host.Frame();
        Assert.True(clone == null);
        Assert.True(other != null);

        // Its walk through the list starts again after a release.
        MortalObjectManager.Add(other);
        MortalObjectManager.Add(Build.Object("A"));
        MortalObjectManager.Add(Build.Object("B"));
        Host.Frame();
        // After a frame and a release, every object added to MortalObjectManager is gone, and the
        // Host has logged no exception.
        MortalObjectManager.Release();
        Host.Frame();
        Assert.True(other == null);
        Assert.Empty(Host.Exceptions);
    }
}

public class GameKitUITests
{
    [Fact]
    public void DialogRunsItsActionThenScalesBackAndGoes()
    {
        Play.Start();
        var prefab = Host.NewPrefab("Dialog");
        var message = Build.Add<UILabel>(Build.Object("Message", prefab));
        var ok = Build.Button(prefab, "OK", null, null);
        var cancel = Build.Button(prefab, "Cancel", null, null);
        Build.Add<GKUIDialog>(prefab, "Message", message, "Button1", ok, "Button2", cancel);
        Build.Add<TweenScale>(prefab, "from", new Vector3(0.5f, 0.5f, 1), "duration", 0.3f);

        // The dialog made from the prefab starts inactive until it is shown.
        var dialog = GKUIDialog.CreateDialog(prefab, Build.Object("Root"));
        Assert.False(dialog.gameObject.activeSelf);
        var taps = new List<string>();
        dialog.ShowDialog("Sure?", () => taps.Add("ok"), () => taps.Add("cancel"));
        Assert.Equal("Sure?", dialog.GetComponentInChildren<UILabel>().text);
        // Running the Cancel button's click delegates calls only the cancel action.
        EventDelegate.Execute(dialog.transform.Find("Cancel").GetComponent<UIButton>().onClick);
        Assert.Equal(new[] { "cancel" }, taps);

        dialog.CloseDialog();
        // Closing plays the 0.3 s scale tween first: the dialog is still there after 0.2 s and
        // gone after 0.4 s.
        Host.Run(0.2f);
        Assert.True(dialog != null);
        Host.Run(0.2f);
        Assert.True(dialog == null);
    }

    [Fact]
    public void LoadingLabelBlinksAndFadeInCoverGoesWhenDone()
    {
        Play.Start();
        var root = Build.Object("Root");
        var loading = new LoadingManager();
        loading.BeginLoadingWithLabel(root);
        var label = root.GetComponentInChildren<UILabel>();
        // The label blinks between "Loading" and empty every 0.25 s.
        Assert.Equal("Loading", label.text);
        Host.Run(0.25f);
        Assert.Equal("", label.text);
        Host.Run(0.25f);
        Assert.Equal("Loading", label.text);
        loading.EndLoadingWithLabel();
        Host.Frame();
        // Ending the loading removes the label after one frame.
        Assert.Null(root.GetComponentInChildren<UILabel>());

        var fade = new FadeInManager();
        fade.Initialize(root);
        Host.Run(1f);
        // The cover stays under the root until Begin, and then goes within 0.6 s.
        Assert.Equal(1, root.transform.childCount);
        fade.Begin();
        Host.Run(0.6f);
        Assert.Equal(0, root.transform.childCount);
    }

    [Fact]
    public void CaptionRevealsOneCharacterPerInterval()
    {
        Play.Start();
        var label = Build.Add<UILabel>(Build.Object("Caption"));
        var caption = Build.Add<CaptionLabelFunction>(label.gameObject);
        var seen = new List<string>();
        int started = 0, completed = 0;
        // With a 0.1 s interval, "abc" is still being revealed after 0.2 s and finished by 0.4 s.
        // Each step passes the text so far, and the start and end callbacks run once each.
        caption.Initialize("abc", () => started++, text => seen.Add(text), () => completed++, 0.1f);
        Host.Run(0.2f);
        Assert.True(caption.IsCaptioning());
        Host.Run(0.2f);

        Assert.Equal(new[] { "a", "ab", "abc" }, seen);
        Assert.Equal(1, started);
        Assert.Equal(1, completed);
        Assert.False(caption.IsCaptioning());
    }
}
