using UnityEngine;

/// <summary>
/// The title scene: the title root with its UIRoot and UI camera, and the views as prefabs, each on
/// its own layer so that a view takes taps only while the camera's mask holds its layer.
/// </summary>
public static partial class Scenes
{
    const int TopLayer = 8;
    const int HelpLayer = 9;
    const int SelectLayer = 10;
    const int QuitLayer = 11;

    /// <summary>
    /// The width of a page of the help and select views' grids.
    /// </summary>
    const float PageWidth = 1366f;

    static readonly string[] HelpLanguages = { "English", "Chinese", "Japanese" };
    static readonly string[] HelpTypes = { "Title", "Description" };
    const int HelpPages = 7;

    static void Title()
    {
        // LocateService finds the controller's object by this name.
        var title = Build.Object("TitleController");
        var rootView = Build.Object("RootView", title);
        Build.Add<UIRoot>(rootView, "manualHeight", 768);
        // The first child of the root view holds the background.
        Build.Object("Background", rootView);
        var cameraObject = Build.Object("UICamera", rootView);
        Build.Add<Camera>(cameraObject);
        var uiCamera = Build.Add<UICamera>(cameraObject);
        var viewRoot = Build.Object("ViewRoot", rootView);

        var help = HelpView();
        Build.Add<TitleController>(title,
            "rootView", rootView,
            "ViewRoot", viewRoot,
            "TopViewPrefab", TopView(),
            "HelpViewPrefab", help,
            "SelectViewPrefab", SelectView(help),
            "QuitConfirmViewPrefab", QuitConfirmView(),
            "BackgroundPrefab", Background(),
            "Camera", uiCamera);
    }

    /// <summary>
    /// A prefab root on its layer; the children built under it take the layer.
    /// </summary>
    static GameObject ViewPrefab(string name, int layer)
    {
        var view = Host.NewPrefab(name);
        view.layer = layer;
        return view;
    }

    static GameObject TopView()
    {
        var view = ViewPrefab("TopView", TopLayer);
        Build.Add<UIPanel>(view);
        var controller = Build.Add<TopViewController>(view, "StaffRollPrefab", StaffRoll());
        Build.Sprite(view, "Logo", "title_logo");
        Build.Button(view, "Start", controller, "OnTapStart");
        Build.Button(view, "Help", controller, "OnTapHelp");
        Build.Button(view, "Achievement", controller, "OnTapAchievement");
        Build.Button(view, "Leaderboard", controller, "OnTapLeaderboard");
        Build.Button(view, "Movie", controller, "OnTapEveryplay");
        Build.Button(view, "StaffRoll", controller, "OnTapStaffRoll");
        var sound = Build.Button(view, "Sound", null, null);
        var toggle = Build.Add<SoundToggleButton>(sound.gameObject);
        sound.onClick.Add(new EventDelegate(toggle, "OnTap"));
        Build.Object("StaffRollView", view);
        Build.Add<CurrentScoreLabel>(Build.Number<UINumberLabelController>(view, "CurrentScoreLabel", 3, "score_").gameObject);
        Build.Add<MaxScoreLabel>(Build.Number<UINumberLabelController>(view, "MaxScoreLabel", 3, "score_").gameObject);
        return view;
    }

    static GameObject StaffRoll()
    {
        var roll = Host.NewPrefab("StaffRoll");
        roll.layer = TopLayer;
        Build.Add<UILabel>(roll, "text", "Staff roll");
        return roll;
    }

    static GameObject HelpView()
    {
        var view = ViewPrefab("HelpView", HelpLayer);
        var controller = Build.Add<HelpViewController>(view);
        // Shown only when the help overlays the stage select.
        Build.Sprite(view, "Background", "help_background");
        var grid = Pages(view, controller);
        for (int i = 1; i <= HelpPages; i++)
        {
            var page = Build.Object("Page" + i, grid, (i - 1) * PageWidth);
            Build.Add<UI2DSprite>(Build.Object("Title", page));
            Build.Add<UI2DSprite>(Build.Object("Description", page));
        }
        // Contents fills the pages' sprites when it starts.
        Build.Add<Contents>(grid);
        return view;
    }

    static GameObject SelectView(GameObject help)
    {
        var view = ViewPrefab("SelectView", SelectLayer);
        var controller = Build.Add<SelectViewController>(view,
            "StageButtonPrfab", StageButton(),
            "PageButtonPrefab", PageButton(),
            "HelpViewPrefab", help);
        // The controller builds the pages under the grid when it wakes.
        Pages(view, controller);
        return view;
    }

    /// <summary>
    /// A scroll view whose grid centres one page a screen wide, and the Next, Previous and Cancel
    /// buttons; gives the grid.
    /// </summary>
    static GameObject Pages(GameObject view, MonoBehaviour controller)
    {
        var scroll = Build.Object("ScrollView", view);
        Build.Add<UIScrollView>(scroll);
        Build.Add<UIPanel>(scroll, "clipping", UIDrawCall.Clipping.SoftClip);
        var grid = Build.Object("Grid", scroll);
        Build.Add<UIGrid>(grid, "cellWidth", PageWidth);
        Build.Add<UICenterOnChild>(grid);
        Build.Button(view, "Next", controller, "OnTapNextPage");
        Build.Button(view, "Previous", controller, "OnTapPreviousPage");
        Build.Button(view, "Cancel", controller, "OnTapCancel");
        return grid;
    }

    /// <summary>
    /// A stage button: three stars under its first child, and its number.
    /// </summary>
    static GameObject StageButton()
    {
        var button = ViewPrefab("StageButton", SelectLayer);
        Build.Add<UISprite>(button, "spriteName", "stage");
        Build.Add<UIButton>(button);
        var stars = Build.Object("Stars", button);
        for (int k = 1; k <= 3; k++)
        {
            Build.Sprite(stars, "Star" + k, "star");
        }
        Build.Sprite(button, "Number", "not_clear");
        return button;
    }

    static GameObject PageButton()
    {
        var button = ViewPrefab("PageButton", SelectLayer);
        Build.Add<UISprite>(button, "spriteName", "pointer_off");
        Build.Add<UIButton>(button, "mNormalSprite", "pointer_off");
        return button;
    }

    static GameObject QuitConfirmView()
    {
        var view = ViewPrefab("QuitConfirmView", QuitLayer);
        var controller = Build.Add<QuitConfirmViewController>(view);
        // Opening scales the prompt up from nothing, closing scales it back down.
        var animator = Build.Animator(view);
        animator.AddClip("open", 0.3f).Key("", true, 0f, Vector3.zero, 0.3f, Vector3.one);
        animator.AddClip("close", 0.3f).Key("", true, 0f, Vector3.one, 0.3f, Vector3.zero);
        Build.Sprite(view, "Dialog", "quit_dialog");
        Build.Button(view, "Cancel", controller, "OnTapCancel");
        Build.Button(view, "Quit", controller, "OnTapQuit");
        return view;
    }

    static GameObject Background()
    {
        var background = Host.NewPrefab("TitleBackground");
        Build.Add<UISprite>(background, "spriteName", "title_background");
        return background;
    }

    /// <summary>
    /// The help pages' sprites, in page order for each language and type.
    /// </summary>
    static void TitleAssets()
    {
        foreach (var language in HelpLanguages)
        {
            foreach (var type in HelpTypes)
            {
                for (int n = 1; n <= HelpPages; n++)
                {
                    Host.RegisterAsset("Title/Sprite/Help/" + language + "/" + type + "/" + n,
                        new Sprite { name = "help_" + language.ToLowerInvariant() + "_" + type.ToLowerInvariant() + "_" + n });
                }
            }
        }
    }
}
