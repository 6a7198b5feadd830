/*
 * Top menu view. Its taps lead to TitleController screens or to the social and Everyplay panels.
 * Deploy fits the panel clip to the screen and shows the movie button only where Everyplay is
 * supported, and a system key press opens the quit confirmation.
 */
using UnityEngine;

public class TopViewController : MonoBehaviour
{
    [HideInInspector] public TitleController TitleController;              // インスタンス
    [SerializeField] GameObject StaffRollPrefab;
    GameObject mStaffRoll;

    #region メソッド
    #region タップ時呼び出し
    public void OnTapStart()
    {
        SoundFXManager.Play("ButtonPush");
        // ステージセレクト画面へ
        TitleController.EnterSelect();
    }

    public void OnTapHelp()
    {
        // Marks the tutorial as done, so the select screen does not show help on its own
        // afterwards.
        Game.FinishedTutorial = true;
        // ヘルプ画面へ
        TitleController.EnterHelp();
    }

    public void OnTapAchievement()
    {
        GameSocial.instance.ShowAchievement();
    }
	
	public void OnTapLeaderboard()
	{
		GameSocial.instance.ShowLeaderBoard();
	}

    public void OnTapEveryplay()
    {
        Everyplay.SharedInstance.Show();
    }

    public void OnTapStaffRoll()
    {
        // Creates the staff roll only when none exists; OnDisable destroys it, so the next tap
        // makes a new one.
        if (mStaffRoll == null)
        {
            mStaffRoll = (GameObject)Instantiate(StaffRollPrefab);
            mStaffRoll.transform.parent = transform.FindChild("StaffRollView");
            mStaffRoll.transform.localRotation = Quaternion.identity;
            mStaffRoll.transform.localScale = Vector3.one;
            mStaffRoll.transform.localPosition = Vector2.zero;
        }
    }
    #endregion // タップ時呼ぶ

    // ビュー配置
    public void Deploy(UIRoot root)
    {
		// Limits UI events to this view's layer.
		UICamera.eventHandler.eventReceiverMask = 1 << gameObject.layer;
		
        gameObject.SetActive(true);

        UIPanel panel = GetComponent<UIPanel>();
        panel.clipping = UIDrawCall.Clipping.ConstrainButDontClip;
        // The clip width follows the camera aspect: a manual height of 768 at 16:9 gives about
        // 1365 by 768.
        float width = root.manualHeight * UICamera.eventHandler.camera.aspect;
        float height = root.manualHeight;
        panel.baseClipRegion = new Vector4(0, 0, width, height);
        
        transform.FindChild("Movie").gameObject.SetActive(EveryplayUtil.IsSupported());
    }
    #endregion // メソッド

    #region Unity3Dメソッド
    void Update()
    {
        if (AppController.IsTapSystemMenu() && UIUtil.IsActiveUI(gameObject))
        {
            TitleController.EnterQuitConfirm();
        }
    }


    void OnDisable()
    {
        if (mStaffRoll != null)
        {
            Destroy(mStaffRoll);
            mStaffRoll = null;
        }
    }
    #endregion
}
