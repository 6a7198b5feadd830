/*
 * Runs the splash screen. On resume the controller builds the splash view, and the logo's
 * animation event starts game creation and marks the animation as done. Once the game also reports
 * it is loaded, the screen is captured for a wipe and control moves to the title controller.
 */
using System;
using UnityEngine;
using GameKit;

public class Logo : MonoBehaviour
{
    public AppController controller;

    public void OnFinishSlpash()
    {
        ((SplashController) controller).OnFinishSlpash();
    }

    // Use this for initialization
    void Start()
    {
        MusicManager.Play("Splash", false);
    }
}

public class SplashController : AppController
{
    private bool mAnimationFinished = false;

    public override void OnLSWillResume(object parameterObject, Action<bool> completion)
    {
        completion(true);
    }

    public override void OnLSResume()
    {
        if (rootView == null)
        {
            rootView = Instantiate(Resources.Load<GameObject>("Splash/SplashRoot")) as GameObject;
            // The logo needs this back reference to report the end of its animation.
            rootView.GetComponentInChildren<Logo>().controller = this;
        }
        rootView.SetActive(true);
    }

    public override void OnLSStop()
    {
        if (rootView != null)
        {
            rootView.SetActive(false);
        }
    }

    public override void OnLSDestroy()
    {
        // Cleared so that a rebuilt splash waits for its animation again.
        mAnimationFinished = false;

        if (rootView != null)
        {
            Destroy(rootView);
            rootView = null;
        }

        MortalObjectManager.Release();
    }

    void Awake()
    {
    }

    public void Start()
    {
        GameObject camera = GameObject.Find("/Camera");
        if (camera != null)
        {
            Destroy(camera);
        }
        MusicManager.Play("Splash", false);
    }

    // Update is called once per frame
    void Update()
    {
        if (mAnimationFinished && Game.Instance.IsLoaded)
        {
            // WipeOut captures the current screen at the end of this frame.
            WipeView.WipeOut();
            GameKit.ServiceUtil.Service<LocateService>().switchController("TitleController", null, (_isComplete) => { });
        }
    }

    public void OnFinishSlpash()
    {
        Game.Create();
        mAnimationFinished = true;
    }

    public override void OnPushBack()
    {
        Debug.Log("PushBack");
    }
}
