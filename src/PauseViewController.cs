/*
 * Pauses the game for as long as this view exists. Awake saves the current time scale, sets it to
 * zero, pauses sound and music, disables the dashboard buttons and pauses the Everyplay recording.
 * Each tap handler writes the saved time scale back, does its action, then calls Close, which
 * undoes the rest and destroys this object.
 */
using UnityEngine;

using GameKit;

public class PauseViewController : MonoBehaviour
{
	/// <summary>
	/// Captured in Awake before time is frozen. All four tap handlers write this value back, so the
	/// game resumes at whatever speed it had, not at a fixed 1.
	/// </summary>
	private float timeScale;
	
	void Awake() {
		timeScale = Time.timeScale;
		Time.timeScale = 0f;
		SoundFXManager.Pause();
		MusicManager.Pause();
		
		InstanceAttribute<DashboardManager>.Instance.EnableBtns(false);
		Everyplay.SharedInstance.PauseRecording();
	}

	public void OnTapPlay() {
		// Play resumes the paused recording, while Home, Stage and Retry stop it outright.
		Everyplay.SharedInstance.ResumeRecording();
		Time.timeScale = timeScale;
		Close();
	}

	public void OnTapHome() {
		Everyplay.SharedInstance.StopRecording();
		Time.timeScale = timeScale;

		WipeView.WipeOut();
		ServiceUtil.Service<LocateService>().switchController("TitleController", null, delegate(bool completed) {});

		Close();
	}

	public void OnTapStage() {
		Everyplay.SharedInstance.StopRecording();
		Time.timeScale = timeScale;

		TitleParameter pram = new TitleParameter();
		pram.stage = InstanceAttribute<StageManager>.Instance.currentStage;
		WipeView.WipeOut();
		ServiceUtil.Service<LocateService>().switchController("TitleController", pram, delegate(bool completed) {});
		Close();
	}

	public void OnTapRetry() {
		Everyplay.SharedInstance.StopRecording();
		Time.timeScale = timeScale;

		InstanceAttribute<StageManager>.Instance.Retry();
		InstanceAttribute<StageManager>.Instance.StageState.Retry();

		MusicManager.Play("Stage", true);
		Close();
	}

	void Close() {
		InstanceAttribute<DashboardManager>.Instance.EnableBtns(true);

		SoundFXManager.Resume();
		MusicManager.Resume();
		Destroy(gameObject);
	}

	void OnEnable() {}
}
