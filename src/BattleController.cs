/*
 * Battle screen controller driven by its base class's lifecycle callbacks. OnLSWillResume keeps
 * the stage number from a BattleParameter, OnLSResume wipes in, starts the stage music, shows the
 * root view and initialises StageManager, and OnLSStop hides the view. The back key either closes
 * an open pause view or opens a new one, and OnTapSelect passes the current stage back to the
 * title controller.
 */
using UnityEngine;

public class BattleController : AppController {

	int mStage;
	
	PauseViewController mPauseView;
	
	public override void OnLSWillResume (object parameterObject, System.Action<bool> completion)
	{
		// This is a direct cast, so an object of another type throws InvalidCastException, while
		// null passes through and keeps the previous mStage.
		BattleParameter parameter = (BattleParameter)parameterObject;
		
		if (parameter != null) {
			mStage = parameter.stage;
		}
		
		// completion is invoked synchronously, before OnLSResume runs.
		completion(true);
	}
	
	public override void OnLSResume ()
	{
		WipeView.WipeIn();
		MusicManager.Play("Stage", true);
		rootView.SetActive(true);
		
		ShowStage(mStage);
	}

	public override void OnLSStop ()
	{
		rootView.SetActive(false);
	}

	public override void OnLSDestroy ()
	{
			
	}
	
	public override void OnPushBack ()
	{
		// With the pause view showing, back resumes play through its handler and drops the
		// reference; otherwise it opens the pause view only when the stage state allows it.
		if (mPauseView != null && mPauseView.gameObject.activeInHierarchy) {
			mPauseView.OnTapPlay();
			mPauseView = null;
		} else if(InstanceAttribute<StageManager>.Instance.StageState.CanGoPreson){
			OnTapPause();
		}
	}
	
	public void ShowStage (int stage) {
		InstanceAttribute<StageManager>.Instance.Init(mStage);
	}
	
	public void Go () {
		InstanceAttribute<StageManager>.Instance.Go();
	}
	
	public void OnTapPause() {
		string prefabPath = "Battle/Prefabs/PauseView";
		GameObject prefab = Resources.Load<GameObject>(prefabPath);
		// The view is placed at the root view's position plus the prefab's local offset, then
		// parented and given the prefab's scale back.
		GameObject pauseView = (GameObject)Instantiate(prefab, rootView.transform.position + prefab.transform.localPosition, prefab.transform.rotation);
		pauseView.transform.parent = rootView.transform;
		pauseView.transform.localScale = prefab.transform.localScale;
		mPauseView = pauseView.GetComponent<PauseViewController>();
	}
	
	public void OnTapRapid() {
		InstanceAttribute<StageManager>.Instance.Rapid();
	}
	
	public void OnTapSelect() {
		TitleParameter parameter = new TitleParameter();
		parameter.stage = InstanceAttribute<StageManager>.Instance.currentStage;
		WipeView.WipeOut();
		GameKit.ServiceUtil.Service<GameKit.LocateService>().switchController("TitleController", parameter, 
			delegate (bool completed) {
				return;
		});
	}
}
public class BattleParameter {
	public int stage = 0;
}
