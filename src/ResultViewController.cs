/*
 * Shows the end-of-stage result. Deploy picks the success or fail view from the score, sets the
 * Next button, recentres the visible buttons and disables the dashboard. Each tap handler goes to
 * the title, the next stage, a retry or the winning run. Close then re-enables the dashboard,
 * disables the movie button, hides this object and stops recording.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

using GameKit;

public class ResultViewController : MonoBehaviour
{
	[SerializeField] private SuccessViewController SuccessView;
	[SerializeField] private GameObject FailView;
	[HideInInspector] public StageState stageState;
	private GameObject mMovieButton;
	private bool mSuccess;
	private int mScore;

	public void Deploy(int score) {
		// Any positive score counts as success; zero or below is failure.
		mSuccess = score > 0;
		mScore = score;
		// The view is activated first because the button loop below checks activeInHierarchy,
		// which is false while this object is inactive.
		gameObject.SetActive(true);
		SuccessView.gameObject.SetActive(mSuccess);
		FailView.SetActive(!mSuccess);
		if (mSuccess) {
			SuccessView.Deploy(score);
		}
		GameObject nextButton = transform.FindChild("Buttons/Next").gameObject;
		nextButton.SetActive(mSuccess && InstanceAttribute<StageManager>.Instance.currentStage != 54);

		Transform buttons = this.transform.FindChild("Buttons");
		float totalx = 0;
		float buttoncount = 0;
		// Negating the mean x of the active buttons centres the row. Example: with active buttons
		// at -100 and 0, the group moves to x = 50.
		foreach (Transform button in buttons) {
			if (button.gameObject.activeInHierarchy) {
				totalx += button.localPosition.x;
				buttoncount += 1;
			}
		}
		buttons.transform.localPosition = new Vector3(-totalx/buttoncount, buttons.transform.localPosition.y, buttons.transform.localPosition.z);

		InstanceAttribute<DashboardManager>.Instance.EnableBtns(false);
	}
	
	public void OnTapHome() {
		// A success on the last stage goes to the winning run instead of the title.
		if (mSuccess && InstanceAttribute<StageManager>.Instance.IsLastStage()) {
			InstanceAttribute<StageManager>.Instance.GoWinningRun();
		} else {
			WipeView.WipeOut();
			ServiceUtil.Service<LocateService>().switchController("TitleController", null, delegate(bool completed) {});
		}
		Close();
	}
	
	public void OnTapSelect() {
		if (mSuccess && InstanceAttribute<StageManager>.Instance.IsLastStage()) {
			InstanceAttribute<StageManager>.Instance.GoWinningRun();
		} else {
			TitleParameter pram = new TitleParameter();
			pram.stage = InstanceAttribute<StageManager>.Instance.currentStage;
			WipeView.WipeOut();
			ServiceUtil.Service<LocateService>().switchController("TitleController", pram, delegate(bool completed) {});
		}

		Close();
	}
	
	public void OnTapNext() {
		InstanceAttribute<StageManager>.Instance.GoNext();
		MusicManager.Play("Stage", true);
		Close();
	}
	
	public void OnTapRetry() {
		InstanceAttribute<StageManager>.Instance.Retry();
		// This uses the stageState field assigned by whoever shows this view, not one looked up
		// from StageManager.
		stageState.Retry();
		MusicManager.Play("Stage", true);
		Close();
	}

	public void OnTapMovie() {
		// Playback only starts once recording has stopped.
		if (!Everyplay.SharedInstance.IsRecording()) {
			Everyplay.SharedInstance.SetMetadata("success", mSuccess);
			Everyplay.SharedInstance.SetMetadata("stage", InstanceAttribute<StageManager>.Instance.currentStage);
			Everyplay.SharedInstance.SetMetadata("score", mScore);
			Everyplay.SharedInstance.PlayLastRecording();
		}
	}
	
	void OnEnable() {
		mMovieButton = transform.FindChild("Buttons/Movie").gameObject;
		mMovieButton.SetActive(EveryplayUtil.IsRecordingSupported() && EveryplayUtil.IsSupported());
	}

	void Update() {
		// Recording stops once the music ends, and then replay is allowed.
		if (!MusicManager.IsPlaying () && Everyplay.SharedInstance.IsRecording()) {
			Everyplay.SharedInstance.StopRecording();
			mMovieButton.GetComponent<UIButton>().isEnabled = true;
		}
	}

	void Close() {
		InstanceAttribute<DashboardManager>.Instance.EnableBtns(true);
		mMovieButton.GetComponent<UIButton>().isEnabled = false;
		gameObject.SetActive(false);
		Everyplay.SharedInstance.StopRecording();
	}
}
