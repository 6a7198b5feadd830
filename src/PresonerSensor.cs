/*
 * Acts as one of the character's sensors. Trigger events with objects named "Plate" or "Start2"
 * are relayed to Presoner together with this sensor's type, and state records the latest phase.
 * FixedUpdate turns an Enter that gets no Stay within EnteringDuration into an exit, so brief
 * touches still end.
 */
using UnityEngine;

public class PresonerSensor : MonoBehaviour {
	[SerializeField]
	private Presoner presoner;
	[SerializeField]
	private PresonerSensorType type;
	public PresonerSensorState state;
	private const float EnteringDuration = 0.04f;
	private float mEnteredTime;
	private Collider2D mCollider;
	
	void OnTriggerEnter2D(Collider2D collider)
	{
		if (collider.name == "Plate" || collider.name == "Start2") {
			if (IsIgnore(collider)) {
				return;
			}
			state = PresonerSensorState.Enter;
			presoner.EnterCollision(collider, type);
			mEnteredTime = Time.fixedTime;
			mCollider = collider;
		}
	}
	
	void OnTriggerStay2D(Collider2D collider)
	{
		if (collider.name == "Plate" || collider.name == "Start2") {
			if (IsIgnore(collider)) {
				return;
			}
			state = PresonerSensorState.Stay;
			presoner.StayCollision(collider, type);
		}
	}
	
	void OnTriggerExit2D(Collider2D collider)
	{
		if (collider.name == "Plate" || collider.name == "Start2") {
			if (IsIgnore(collider)) {
				return;
			}
			state = PresonerSensorState.Exit;
			presoner.ExitCollision(collider, type);
		}
	}
	
	private bool IsIgnore(Collider2D collider) {
		// The right sensor ignores colliders whose centre lies to its left, such as a plate
		// already passed.
		return type == PresonerSensorType.Right && (collider.transform.position - transform.position).x < 0;
	}
	
	void FixedUpdate() {
		// A Stay event replaces the Enter state, so only a touch still in Enter after 0.04 seconds
		// of fixed time is closed here. Setting Exit keeps this from firing again.
		if (mCollider != null && state == PresonerSensorState.Enter && Time.fixedTime > mEnteredTime + EnteringDuration) {
			state = PresonerSensorState.Exit;
			presoner.ExitCollision(mCollider, type);
		}
	}
}
