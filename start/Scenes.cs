/*
 * Registers a builder for each scene name and builds the shared assets: Setup resets Host, maps
 * Main, Splash, Title and Battle to their builders, then runs the asset builders inside
 * Host.Build. RootLevel, the builder for Main, puts the services and the screen wipe in place. The
 * names it gives LocateService must match the scene names registered here and the controller
 * objects those scenes create.
 */
using System.Collections.Generic;
using GameKit;
using UnityEngine;

/// <summary>
/// The game's scenes and assets, built in code with blank art and silent clips: the root level
/// "Main" with the services and the screen wipe, and the scenes that LocateService switches to.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Resets the engine, then registers the scenes and the assets that scripts load.
    /// </summary>
    public static void Setup()
    {
        Host.Reset();
        Host.RegisterScene("Main", RootLevel);
        Host.RegisterScene("Splash", Splash);
        Host.RegisterScene("Title", Title);
        Host.RegisterScene("Battle", Battle);
        Host.Build(() =>
        {
            Sounds();
            SplashAssets();
            TitleAssets();
            BattleAssets();
        });
    }

    static void Sounds()
    {
        // Each music clip is registered as Music/ plus its key, with the number beside it, so
        // Title becomes Music/Title with 30.
        var music = new Dictionary<string, float>
        {
            { "Splash", 2f }, { "Title", 30f }, { "Stage", 30f }, { "fanfare", 4f }, { "gameover", 3f }
        };
        foreach (var pair in music)
        {
            Host.RegisterAsset("Music/" + pair.Key, Build.Clip(pair.Key, pair.Value));
        }
        // Every sound effect gets the same 0.5 and registers as SoundFX/ plus its name.
        foreach (var name in new[] { "ButtonPush", "unselected", "moved", "select", "rat1", "cat1", "bom",
            "spring", "cheese", "killer", "jack", "hato", "opening", "page" })
        {
            Host.RegisterAsset("SoundFX/" + name, Build.Clip(name, 0.5f));
        }
    }

    static void RootLevel()
    {
        var services = Build.Object("Services");
        // The two lists pair by index, so SplashController goes with Splash. firstController picks
        // the entry to start from, and the Splash builder names its object SplashController to
        // match.
        var locate = Build.Add<LocateService>(services,
            "controllerNameList", new List<string> { "SplashController", "TitleController", "BattleController" },
            "sceneNameList", new List<string> { "Splash", "Title", "Battle" },
            "firstController", "SplashController");
        Build.Add<TaskChainService>(services);
        Build.Add<TimeSliceTaskService>(services);
        Build.Add<GameObjectService>(services);
        Build.Add<GKUIPrefabService>(services, "GKUIPrefabs", new List<GameObject> { CoveredUI(), LoadingLabel(), FadeIn() });
        // Gets the LocateService component added above, not a new one.
        Build.Add<AppLocateService>(services, "locate", locate);

        var wipe = Build.Object("WipeView");
        var wipeBase = Build.Object("Base", wipe);
        Build.Animator(wipeBase, "Wipe").AddClip("Wipe", 0.5f);
        Build.Add<MeshRenderer>(wipeBase);
        // The wipe's base and camera start inactive, each with its component already attached.
        wipeBase.SetActive(false);
        var wipeCamera = Build.Object("WipeCamera", wipe);
        Build.Add<Camera>(wipeCamera);
        wipeCamera.SetActive(false);
        Build.Add<WipeView>(wipe);
    }

    static GameObject CoveredUI()
    {
        var cover = Host.NewPrefab("GKUICoveredUI");
        Build.Add<UISprite>(cover, "spriteName", "cover");
        return cover;
    }

    static GameObject LoadingLabel()
    {
        var label = Host.NewPrefab("GKUILoadingLabel");
        Build.Add<UILabel>(label, "text", "Loading");
        Build.Add<BlinkLabelFunction>(label);
        return label;
    }

    static GameObject FadeIn()
    {
        var fade = Host.NewPrefab("FadeIn");
        Build.Add<UISprite>(fade, "spriteName", "fade");
        Build.Add<TweenAlpha>(fade, "from", 1f, "to", 0f, "duration", 0.5f);
        return fade;
    }

    static void Splash()
    {
        Build.Add<SplashController>(Build.Object("SplashController"));
    }

    static void SplashAssets()
    {
        var root = Host.NewPrefab("SplashRoot");
        var logo = Build.Object("Logo", root);
        // A 2-second clip with an event at 2 seconds, its very end, that calls OnFinishSlpash.
        Build.Animator(logo, "Logo").AddClip("Logo", 2f, (2f, "OnFinishSlpash"));
        Build.Add<Logo>(logo);
        Build.Add<SpriteRenderer>(logo, "sprite", new Sprite { name = "logo" });
        // The logo is built as a child of the prefab before the prefab is registered under
        // Splash/SplashRoot.
        Host.RegisterAsset("Splash/SplashRoot", root);
    }
}
