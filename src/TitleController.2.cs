/*
 * Drives the title scene. The locate-service hooks clamp the stage choice, build a shared
 * background and then show either stage select or the top view; the destroy hook tears every view
 * down. Top, help and select views are created on first use under ViewRoot at fixed horizontal
 * offsets and are brought into view by tweening ViewRoot. The quit confirmation is placed at the
 * origin and is never tweened to.
 */
using UnityEngine;
using GameKit;

public class TitleParameter
{
    public int stage = 1;
}

public class TitleController : AppController
{
	#region UnityEditor上で編集

	[SerializeField] GameObject ViewRoot;   // コンテンツ系ビューの親オブジェクト
	[SerializeField] GameObject TopViewPrefab;
	[SerializeField] GameObject HelpViewPrefab;
	[SerializeField] GameObject SelectViewPrefab;
	[SerializeField] GameObject QuitConfirmViewPrefab;
	[SerializeField] GameObject BackgroundPrefab;
	[SerializeField] UICamera Camera;
	#endregion
	#region プライベートメンバ変数
	private TopViewController topView;
	private SelectViewController selectView;
	private HelpViewController helpView;
	private QuitConfirmViewController quitConfirmView;
	#endregion
	#region パブリックプロパティ
	/// <summary>
	/// Null means resume on the top view; a value opens stage select at that stage.
	/// </summary>
	public System.Nullable<int> Stage { get; private set; }
	private GameObject background;
	#endregion

	#region override
	public override void OnLSWillResume(object parameterObject, System.Action<bool> completion)
	{
		if (parameterObject != null)
		{
			TitleParameter param = (TitleParameter)parameterObject;
			// Keeps the stage between 1 and the highest unlocked stage: 0 becomes 1, and 50 with
			// 10 unlocked becomes 10.
			Stage = Mathf.Clamp(param.stage, 1, Game.Instance.SaveData.UnlockedStage);
		}
		else
			Stage = null;

		// The background is made once and kept across resumes until OnLSDestroy.
		if (background == null)
		{
			background = (GameObject)Instantiate(BackgroundPrefab);
			background.transform.parent = rootView.transform.GetChild(0).transform;
			background.transform.localPosition = Vector3.zero;
			background.transform.localScale = Vector3.one;
			background.transform.localRotation = Quaternion.identity;
		}

		completion(true);
	}

	public override void OnLSResume()
	{
		WipeView.WipeIn();

		rootView.SetActive(true);
		if (Stage != null)
			EnterSelect();
		else
			EnterTop();
        MusicManager.Play("Title", true);
	}

	public override void OnLSStop()
	{
		rootView.SetActive(false);
	}

	public override void OnLSDestroy()
	{
		// Destroys the tracked mortal objects, then each view; nulling the fields lets the next
		// Enter call create fresh views.
		MortalObjectManager.Release();

		if (topView != null)
		{
			Destroy(topView.gameObject);
			topView = null;
		}
		if (helpView != null)
		{
			Destroy(helpView.gameObject);
			helpView = null;
		}
		if (selectView != null)
		{
			Destroy(selectView.gameObject);
			selectView = null;
		}
		if (quitConfirmView != null)
		{
			Destroy(quitConfirmView.gameObject);
			quitConfirmView = null;
		}
		if (background != null)
		{
			Destroy(background);
			background = null;
		}
	}

	#region メソッド
	public void EnterTop()
	{
		// 初回表示
		if (topView == null)
		{
			GameObject obj = (GameObject)Instantiate(TopViewPrefab);

			obj.transform.parent = ViewRoot.transform;

			obj.transform.localPosition = viewPosition(0f);
			obj.transform.localRotation = Quaternion.identity;
			obj.transform.localScale = Vector3.one;

			topView = obj.GetComponent<TopViewController>();
			topView.TitleController = this;
		}

		MoveViews(topView.gameObject);

		// ビュー表示
		topView.Deploy(rootView.GetComponentInChildren<UIRoot>());
	}
	public void EnterHelp()
	{

		if (helpView == null)
		{
			GameObject obj = (GameObject)Instantiate(HelpViewPrefab);
			obj.transform.parent = ViewRoot.transform;
			obj.transform.localPosition = viewPosition(-1f);
			obj.transform.localRotation = Quaternion.identity;
			obj.transform.localScale = Vector3.one;

			helpView = obj.GetComponent<HelpViewController>();
		}

		MoveViews(helpView.gameObject);
		// ビュー表示
        helpView.Deploy(ExitHelp, false);

	}
	private void ExitHelp()
	{
		EnterTop();
	}

	public void EnterSelect()
	{
		// 初回表示
		if (selectView == null)
		{
			GameObject obj = (GameObject)Instantiate(SelectViewPrefab);
			obj.transform.parent = ViewRoot.transform;
			obj.transform.localPosition = viewPosition(1f);
			obj.transform.localRotation = Quaternion.identity;
			obj.transform.localScale = Vector3.one;

			selectView = obj.GetComponent<SelectViewController>();
			selectView.TitleController = this;
		}

		// Centers the select view, then deploys it on the resumed stage, or on the save data's
		// suggested stage when none was passed.
		MoveViews(selectView.gameObject);

		// ビュー表示
		selectView.Deploy(Stage != null ? Stage.Value : Game.Instance.SaveData.SuggestedStage());
        Game.Instance.UpdateGameSocial();
	}

	public void EnterQuitConfirm()
    {
        // 初回表示
        if( quitConfirmView == null )
        {
            var obj = (GameObject)Instantiate(QuitConfirmViewPrefab);
            obj.transform.parent = ViewRoot.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = Vector3.one;
            quitConfirmView = obj.GetComponent<QuitConfirmViewController>();
            quitConfirmView.TitleController = this;
        }

        // ビュー表示
        quitConfirmView.Deploy();
    }

	/// <summary>
	/// Left empty: the base Update calls this on Home, Escape or Menu presses, and the top and
	/// select views handle those keys themselves.
	/// </summary>
	public override void OnPushBack() { }
	#endregion // メソッド
	#endregion

	void Start()
	{
		// Initializes GameSocial one second after Start through DelayTask.
		DelayTask.Request(() => { GameSocial.instance.Init(null); }, 1.0F);
    }

    #region private
    static Vector3 viewPosition(float pos)
    {
        // One screen width at a height of 768 and a 16:9 ratio: pos 1 gives x ≈ 1365.33, so help
        // sits one screen left of top and select one screen right.
        return new Vector3( pos * 768.0F * 16.0F / 9.0F, 0, 0 );
    }

    /// <summary>
    /// ビューを動かす処理まとめ
    /// </summary>
    void MoveViews(GameObject obj, float timeScale = 1f)
    {
        // Converts the view's local position with its own matrix and tweens ViewRoot to the
        // negated result over 0.5 × timeScale seconds. With unit scale and no rotation, the select
        // view at x ≈ 1365 sends ViewRoot to x ≈ -1365.
        var pos = obj.transform.localToWorldMatrix.MultiplyVector(obj.transform.localPosition);
        iTween.MoveTo(ViewRoot, -pos, 0.5f * timeScale);
    }


    #endregion // private

}
