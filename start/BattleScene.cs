using UnityEngine;

/// <summary>
/// The battle scene: the battle root with its cameras, the dashboard, the balloons and the stage
/// (plates, items, goal, stopper, clock, staff roll), the result view; and the prefabs that the
/// battle's scripts load from Resources "Battle/Prefabs/...". Plate i sits at world x = i, y = 0.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// The layer of every battle button (dashboard, result view, pause view): the battle's UI camera
    /// listens to it only.
    /// </summary>
    const int BattleLayer = 12;

    const string BattlePrefabs = "Battle/Prefabs/";

    static void Battle()
    {
        // LocateService finds the controller's object by this name; the view root stays inactive
        // until the controller resumes, so the stage wakes only when a stage is shown.
        var battle = Build.Object("BattleController");
        var controller = Build.Add<BattleController>(battle);
        var rootView = Build.Object("RootView", battle);
        Build.Set(controller, "rootView", rootView);

        // The 2D camera stands back from the field, as Unity places it.
        var mainCamera = Build.Object("MainCamera", rootView);
        mainCamera.transform.localPosition = new Vector3(0, 0, -10);
        mainCamera.tag = "MainCamera";
        Build.Add<Camera>(mainCamera);
        var uiCamera = Build.Object("UICamera", rootView);
        Build.Add<Camera>(uiCamera);
        Build.Add<UICamera>(uiCamera, "eventReceiverMask", 1 << BattleLayer);

        var handCount = Dashboard(rootView, controller);
        Balloons(rootView);
        StageObjects(rootView, handCount);

        rootView.SetActive(false);
    }

    /// <summary>
    /// The dashboard on the battle layer: the move count in the book, jiro (shown above nine
    /// moves), and the buttons under Btns, each with UIPlayAnimation and UIPlaySound.
    /// </summary>
    static ScoreLabelController Dashboard(GameObject rootView, BattleController controller)
    {
        var dashboard = Build.Object("Dashboard", rootView);
        dashboard.layer = BattleLayer;

        var book = Build.Object("Book", dashboard);
        Build.Add<UISprite>(book, "spriteName", "book");
        var bookAnimator = Build.Animator(book);
        bookAnimator.AddClip("Book.Count", 0.5f);
        var handCount = Build.Number<ScoreLabelController>(book, "HandCount", 1, "hand_");
        var jiro = Build.Sprite(dashboard, "Jiro", "jiro").gameObject;
        jiro.SetActive(false);

        var btns = Build.Object("Btns", dashboard);
        var btnsAnimator = Build.Animator(btns);
        btnsAnimator.AddClip("Btns.Go", 0.5f, (0.5f, "OnIdle"));
        btnsAnimator.AddClip("Btns.Back", 0.5f, (0.5f, "OnIdle"));
        Build.Add<Btns>(btns);
        DashboardButton(btns, "Go", controller, "Go", 0);
        DashboardButton(btns, "Pause", controller, "OnTapPause", 1);
        var rapid = DashboardButton(btns, "Rapid", controller, "OnTapRapid", 2);
        DashboardButton(btns, "Select", controller, "OnTapSelect", 3);

        Build.Add<DashboardManager>(dashboard,
            "handCount", handCount,
            "jiro", jiro,
            "btns", btnsAnimator,
            "rapid", rapid.gameObject,
            "book", bookAnimator);
        return handCount;
    }

    static UIButton DashboardButton(GameObject parent, string name, BattleController controller, string method, int slot)
    {
        var button = Build.Button(parent, name, controller, method, slot * 120f);
        Build.Add<UIPlayAnimation>(button.gameObject);
        Build.Add<UIPlaySound>(button.gameObject);
        return button;
    }

    /// <summary>
    /// The red, blue and yellow balloons that fly away as moves pass the stage's target.
    /// </summary>
    static void Balloons(GameObject rootView)
    {
        var window = Build.Object("Window", rootView);
        var balloons = new Animator[3];
        var names = new[] { "Red", "Blue", "Yellow" };
        for (int i = 0; i < names.Length; i++)
        {
            var balloon = Build.Sprite(window, names[i] + "Balloon", names[i].ToLowerInvariant() + "_balloon", i).gameObject;
            balloons[i] = Build.Animator(balloon);
            balloons[i].AddClip("ColorBalloon.Idle", 1f);
            balloons[i].AddClip("ColorBalloon.Fly", 2f);
        }
        Build.Add<WindowManager>(window,
            "redBalloon", balloons[0],
            "blueBalloon", balloons[1],
            "yellowBalloon", balloons[2]);
    }

    /// <summary>
    /// The stage: StageManager and StageState, the field that holds the ball and the mouse, the
    /// plates and items at the world's origin, the goal right of the plates, the stopper that holds
    /// the ball, the clock and the staff roll.
    /// </summary>
    static void StageObjects(GameObject rootView, ScoreLabelController bookNumber)
    {
        var stage = Build.Object("Stage", rootView);
        var field = Build.Object("Field", stage);
        Build.Add<PlateManager>(Build.Object("Plates", stage));
        Build.Add<ItemManager>(Build.Object("Items", stage));

        // The step the mouse starts on, left of plate 0 and under the mouse.
        Build.Add<BoxCollider2D>(Build.Object("Start2", stage, -1), "size", Vector2.one);

        var goal = Build.Object("Goal", stage, 10.5f);
        Build.Add<Goal>(goal);
        Build.Add<BoxCollider2D>(goal, "size", new Vector2(1, 2));
        Build.Add<SpriteRenderer>(goal, "sprite", new Sprite { name = "goal" });

        var stopper = Build.Object("Stopper", stage, -0.3f, 6.5f);
        Build.Add<SpriteRenderer>(stopper, "sprite", new Sprite { name = "stopper" });
        Build.Add<BoxCollider2D>(Build.Object("Wall", stopper), "size", new Vector2(0.2f, 1));
        var stopperScript = Build.Add<Stopper>(stopper);

        var clock = Build.Object("Clock", stage, 5, 9);
        var swing = Build.Animator(Build.Object("Swing", clock), "Clock.Swing");
        swing.AddClip("Clock.Swing", 1f);
        var bird = Build.Animator(Build.Object("Bird", clock));
        bird.AddClip("Clock.Idle", 1f);
        bird.AddClip("Clock.Pop", 1f);
        var clockScript = Build.Add<Clock>(clock,
            "longHand", Build.Object("LongHand", clock),
            "shortHand", Build.Object("ShortHand", clock),
            "swing", swing,
            "bird", bird);

        var staffRoll = Build.Object("StaffRoll", rootView);
        Build.Add<UILabel>(staffRoll, "text", "Staff roll");
        Build.Animator(staffRoll).AddClip("StaffRoll.Play", 8f, (0.5f, "OnStartFadeIn"), (8f, "OnFinishedAnimation"));
        // The number it hides is the dashboard's move count, which the dashboard shows again when
        // it is enabled.
        Build.Add<StaffRoll>(staffRoll, "bookNumber", bookNumber);
        staffRoll.SetActive(false);

        var state = Build.Add<StageState>(stage,
            "goal", goal,
            "stopper", stopperScript,
            "clock", clockScript,
            "stage", field,
            "resultViewPrefab", ResultView(),
            "staffRoll", staffRoll);
        Build.Add<StageManager>(stage, "state", state);
    }

    /// <summary>
    /// The result view: the success view with its three stars, the fail view, and the buttons.
    /// </summary>
    static GameObject ResultView()
    {
        var view = Host.NewPrefab("ResultView");
        view.layer = BattleLayer;
        var success = Build.Object("SuccessView", view);
        Build.Add<UISprite>(success, "spriteName", "result_clear");
        var stars = Build.Object("Stars", success);
        for (int k = 1; k <= 3; k++)
        {
            var star = Build.Sprite(stars, "Star" + k, "clear_star" + k + "_off", (k - 2) * 100f).gameObject;
            Build.Animator(star).AddClip("change", 0.3f);
        }
        var fail = Build.Sprite(view, "FailView", "result_fail").gameObject;
        var controller = Build.Add<ResultViewController>(view,
            "SuccessView", Build.Add<SuccessViewController>(success),
            "FailView", fail);

        var buttons = Build.Object("Buttons", view, 0, -200);
        Build.Button(buttons, "Home", controller, "OnTapHome", -300);
        Build.Button(buttons, "Select", controller, "OnTapSelect", -150);
        Build.Button(buttons, "Next", controller, "OnTapNext", 0);
        Build.Button(buttons, "Retry", controller, "OnTapRetry", 150);
        // The movie takes taps once the recording has stopped.
        Build.Button(buttons, "Movie", controller, "OnTapMovie", 300).isEnabled = false;
        return view;
    }

    static void BattleAssets()
    {
        for (int id = 1; id <= 13; id++)
        {
            Host.RegisterAsset(BattlePrefabs + "Plates/Plate" + id, PlatePrefab(id));
        }
        for (int id = 102; id <= 113; id++)
        {
            Host.RegisterAsset(BattlePrefabs + "Plates/Plate" + id, PlatePrefab(id));
        }
        Host.RegisterAsset(BattlePrefabs + "Ball", BallPrefab());
        Host.RegisterAsset(BattlePrefabs + "Presoner", PresonerPrefab());
        Host.RegisterAsset(BattlePrefabs + "Bom", BomPrefab());
        Host.RegisterAsset(BattlePrefabs + "Spring", SpringPrefab());
        Host.RegisterAsset(BattlePrefabs + "Cheese", CheesePrefab());
        Host.RegisterAsset(BattlePrefabs + "Killer", KillerPrefab());
        Host.RegisterAsset(BattlePrefabs + "Jack", JackPrefab());
        Host.RegisterAsset(BattlePrefabs + "Opening", OpeningPrefab());
        Host.RegisterAsset(BattlePrefabs + "PauseView", PauseViewPrefab());
    }

    /// <summary>
    /// A plate: its id (fixed above 100), the 1 x 1 collider child named Plate that taps and the
    /// mouse's sensors find, and the marker, named for the plate, that lights while it is selected.
    /// </summary>
    static GameObject PlatePrefab(int id)
    {
        var plate = Host.NewPrefab("Plate" + id);
        var script = Build.Add<Plate>(plate, "id", id, "movable", id <= 100);
        var body = Build.Object("Plate", plate);
        Build.Add<BoxCollider2D>(body, "size", Vector2.one);
        Build.Add<PlateSensor>(body, "plate", script);
        Build.Add<SpriteRenderer>(Build.Object("Marker", plate), "sprite", new Sprite { name = "plate_" + id });
        return plate;
    }

    /// <summary>
    /// The cat, above the plates and left of the stopper; its colliders stay off until it goes.
    /// </summary>
    static GameObject BallPrefab()
    {
        var ball = Host.NewPrefab("Ball");
        ball.transform.localPosition = new Vector3(-1, 6.5f, 0);
        Build.Add<Rigidbody2D>(ball);
        Build.Add<BoxCollider2D>(ball, "size", new Vector2(0.8f, 0.8f));
        Build.Add<SpriteRenderer>(ball, "sprite", new Sprite { name = "ball" });
        var tail = Build.Object("Tail", ball, -0.5f);
        Build.Add<Rigidbody2D>(tail);
        var body = Build.Object("Body", ball);
        var animator = Build.Animator(body);
        animator.AddClip("Balloon.Sleep", 1f);
        animator.AddClip("Balloon.WakeUp", 0.5f);
        Build.Add<Ball>(ball, "tail", tail);
        return ball;
    }

    /// <summary>
    /// The mouse, left of the plates, with its right and upper sensors and the trigger Around, a
    /// little larger than its box, that marks the plates it meets.
    /// </summary>
    static GameObject PresonerPrefab()
    {
        var presoner = Host.NewPrefab("Presoner");
        presoner.transform.localPosition = new Vector3(-1, 1, 0);
        Build.Add<Rigidbody2D>(presoner);
        Build.Add<BoxCollider2D>(presoner, "size", new Vector2(0.6f, 0.4f));
        Build.Add<SpriteRenderer>(presoner, "sprite", new Sprite { name = "presoner" });
        Build.Add<BoxCollider2D>(Build.Object("Around", presoner), "isTrigger", true, "size", new Vector2(0.8f, 0.6f));
        var animator = Build.Animator(presoner);
        animator.AddClip("Presoner.Idle", 1f);
        animator.AddClip("Presoner.Run", 1f);
        animator.AddClip("Presoner.Die", 1f);
        var script = Build.Add<Presoner>(presoner, "animation", animator);
        Sensor(presoner, "Right", script, PresonerSensorType.Right, 0.4f, 0);
        Sensor(presoner, "Up", script, PresonerSensorType.Up, 0.2f, 0.3f);
        return presoner;
    }

    static void Sensor(GameObject presoner, string name, Presoner script, PresonerSensorType type, float x, float y)
    {
        var sensor = Build.Object(name, presoner, x, y);
        Build.Add<BoxCollider2D>(sensor, "isTrigger", true, "size", new Vector2(0.1f, 0.1f));
        Build.Add<PresonerSensor>(sensor, "presoner", script, "type", type);
    }

    /// <summary>
    /// Items: the script the item manager notifies comes first on each.
    /// </summary>
    static GameObject BomPrefab()
    {
        var bom = Host.NewPrefab("Bom");
        var script = Build.Add<Bom>(bom);
        var renderer = Build.Add<SpriteRenderer>(bom, "sprite", new Sprite { name = "bom" });
        Build.Add<BoxCollider2D>(bom, "isTrigger", true);
        var effect = Build.Object("Effect", bom);
        Build.Animator(effect).AddClip("Bom.Bomb", 0.5f);
        Build.Set(script, "delayLabel", Build.Number<ScoreLabelController>(bom, "DelayLabel", 1, "delay_"));
        Build.Set(script, "renderer", renderer);
        return bom;
    }

    static GameObject SpringPrefab()
    {
        var spring = Host.NewPrefab("Spring");
        var script = Build.Add<Spring>(spring);
        Build.Add<Rigidbody2D>(spring);
        Build.Add<BoxCollider2D>(spring, "size", new Vector2(0.8f, 0.5f));
        var coil = Build.Object("SpringObject", spring);
        Build.Add<SpriteRenderer>(coil, "sprite", new Sprite { name = "spring" });
        Build.Set(script, "springObject", coil);
        return spring;
    }

    static GameObject CheesePrefab()
    {
        var cheese = Host.NewPrefab("Cheese");
        var script = Build.Add<Cheese>(cheese);
        var animator = Build.Animator(cheese);
        animator.AddClip("Cheese.Eat", 1f, (0.1f, "OnVite"));
        Build.Add<BoxCollider2D>(cheese, "isTrigger", true);
        Build.Add<SpriteRenderer>(cheese, "sprite", new Sprite { name = "cheese" });
        Build.Set(script, "animator", animator);
        Build.Set(script, "delayLabel", Build.Number<ScoreLabelController>(cheese, "DelayLabel", 1, "delay_"));
        return cheese;
    }

    static GameObject KillerPrefab()
    {
        var killer = Host.NewPrefab("Killer");
        Build.Add<Killer>(killer);
        Build.Add<Rigidbody2D>(killer, "gravityScale", 0f);
        Build.Add<BoxCollider2D>(killer);
        Build.Add<SpriteRenderer>(killer, "sprite", new Sprite { name = "killer" });
        return killer;
    }

    static GameObject JackPrefab()
    {
        var jack = Host.NewPrefab("Jack");
        Build.Add<Jack>(jack);
        // The body rises 0.34 on the up stroke and comes back down on the down stroke.
        var up = new Vector3(0, 0.34f, 0);
        Build.Animator(jack).AddClip("Jack.Work", 2f,
            (0.2f, "OnBeganWorkUp"), (0.7f, "OnFinishedWorkUp"), (1.2f, "OnBeganWorkDown"), (1.7f, "OnFinishedWorkDown"))
            .Key("Body", false, 0.2f, Vector3.zero, 0.7f, up).Key("Body", false, 1.2f, up, 1.7f, Vector3.zero);
        Build.Add<SpriteRenderer>(Build.Object("Body", jack), "sprite", new Sprite { name = "jack_body" });
        Build.Add<SpriteRenderer>(Build.Object("Arm", jack), "sprite", new Sprite { name = "jack_arm" }, "sortingOrder", 1);
        return jack;
    }

    /// <summary>
    /// The stage number shown before rearranging; it hands over to rearranging as it starts hiding.
    /// </summary>
    static GameObject OpeningPrefab()
    {
        var opening = Host.NewPrefab("Opening");
        Build.Sprite(opening, "Title", "opening_stage");
        var stageNo = Build.Number<ScoreLabelController>(opening, "StageNo", 2, "stage_");
        var animator = Build.Animator(opening);
        animator.AddClip("Opening.Show", 2f, (0.1f, "OnSound"), (2f, "OnStartHiding"));
        animator.AddClip("Opening.Hide", 0.5f);
        Build.Add<Opening>(opening, "stageNo", stageNo);
        return opening;
    }

    static GameObject PauseViewPrefab()
    {
        var view = Host.NewPrefab("PauseView");
        view.layer = BattleLayer;
        var controller = Build.Add<PauseViewController>(view);
        Build.Sprite(view, "Dialog", "pause_dialog");
        Build.Button(view, "Play", controller, "OnTapPlay", 0, 100);
        Build.Button(view, "Home", controller, "OnTapHome", -150, -100);
        Build.Button(view, "Stage", controller, "OnTapStage", 0, -100);
        Build.Button(view, "Retry", controller, "OnTapRetry", 150, -100);
        return view;
    }
}
