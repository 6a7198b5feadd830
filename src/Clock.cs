/*
 * Clock display for the stage delay. Init enters Prepare, which waits for StageManager to report a
 * nonzero delay and then tweens the hands to it over one second. Go starts the swing animation,
 * and each OnGo call then sets the hands immediately to the remaining delay. When the remaining
 * delay reaches zero, it plays the bird pop and its sound.
 */
using UnityEngine;

public class Clock : StatefulObject {

	private const float DefaultLongDegree = 45;
	private const float DefaultShortDegree = -135;
	
	[SerializeField] private GameObject longHand;
	[SerializeField] private GameObject shortHand;
	
	[SerializeField] private Animator swing;
	[SerializeField] private Animator bird;
	
	void Awake() {
		EnableState(typeof(ClockState));
		AddState(ClockState.Prepare, OnPrepare);
		AddState(ClockState.Go, OnGo);
	}
	
	public void Init() {
		state = ClockState.Prepare;
		bird.Play("Clock.Idle");
	}
	
	private void OnPrepare() {
		float delay = InstanceAttribute<StageManager>.Instance.GetDelay();
		// While the delay is exactly zero the clock stays in Prepare and does nothing.
		if (delay != 0) {
			swing.speed = 0;
			SetTime(delay, false);
			GoNext();
		}
	}
	
	public void Go() {
		state = ClockState.Go;
		swing.speed = 1f;
	}
	
	private void OnGo() {
		float restDelay = InstanceAttribute<StageManager>.Instance.StageState.GetRestDelay();
		if (restDelay != 0) {
			SetTime(restDelay, true);
		} else {
			SoundFXManager.Play("hato");
			bird.Play("Clock.Pop");
			GoNext();
		}
	}
	
	private void SetTime(float delay, bool immediately) {
		// Each delay unit turns the long hand 40° and the short hand 40·12/360 ≈ 1.33°, measured
		// from 45° and −135°; a delay of 3 gives 165° and −131°.
		float longDegree = delay * 40 + DefaultLongDegree;
		float shortDegree = delay * 40 * 12 / 360f + DefaultShortDegree;
		
		if (immediately) {
			longHand.transform.rotation = Quaternion.Euler(0f, 0f, longDegree);
			shortHand.transform.rotation = Quaternion.Euler(0f, 0f, shortDegree);
		} else {
			iTween.RotateTo(longHand.gameObject, new Vector3(0, 0, longDegree), 1f);
			iTween.RotateTo(shortHand.gameObject, new Vector3(0, 0, shortDegree), 1f);
		}
	}
}
