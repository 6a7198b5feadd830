/*
 * Moves a character along the plates as a state machine built on StatefulObject. Awake registers
 * one handler per state. The sensor callbacks choose states from which sensor touched a plate, and
 * the handlers set rigidbody velocity from the stage's speed. Stop, Go, Eat and GoRun are
 * transitions driven from outside. A Ball contact while active clears the stage and plays the
 * death.
 */
using UnityEngine;
using System.Collections.Generic;

public class Presoner : StatefulObject {
	
	[SerializeField]
	private Animator animation;
	/// <summary>
	/// Height of the plate last recorded by the right sensor. The up sensor does not climb a plate
	/// of this same height.
	/// </summary>
	private int mOnPlateId;
	/// <summary>
	/// Set when a climb begins. While set, right-sensor contacts do not switch to MoveRight, and
	/// the up sensor's exit cannot start a fall.
	/// </summary>
	private bool mIsUpper = false;
	
	/// <summary>
	/// Filled by the right sensor and emptied by the up sensor's exits. A fall starts only once it
	/// is empty.
	/// </summary>
	public HashSet<Plate> collisionPlates;

	
	private static GameObject GetPrefab() {
		return Resources.Load<GameObject>("Battle/Prefabs/Presoner");
	}

	public static Presoner Create(Transform parent) {
		GameObject prefab = GetPrefab();
		GameObject gameObject = (GameObject)Instantiate(prefab, prefab.transform.position+parent.position, prefab.transform.rotation);
		gameObject.transform.parent = parent;
		gameObject.transform.localScale = prefab.transform.localScale;
		gameObject.name = "Presoner";
		Presoner presoner = gameObject.GetComponent<Presoner>();
		return presoner;
	}

	private void Awake() {
		EnableState(typeof(PresonerState));
		AddState(PresonerState.Start, OnStart);
		AddState(PresonerState.Run, OnRun);
		AddState(PresonerState.MoveRight, OnMoveRight);
		AddState(PresonerState.MoveUp, OnMoveUp);
		AddState(PresonerState.MoveDown, OnMoveDown);
	}
	
	public void Init() {
		GameObject prefab = GetPrefab();
		// Stop makes CanKillPreson false, so sensors and the Ball are ignored until Go.
		state = PresonerState.Stop;
		mIsUpper = false;
		collisionPlates = new HashSet<Plate>();
		rigidbody2D.gravityScale = 0;
		StopRigidbody();
		// The prefab's world position is reused as the local offset under the parent.
		transform.localPosition = prefab.transform.position;
		transform.rotation = prefab.transform.rotation;
	}
	
	void OnCollisionStay2D(Collision2D collider) {
		// The Die state set below also makes this check fail, so the stage is cleared only once.
		if (!CanKillPreson()) {
			return;
		}
		if (collider.gameObject.name == "Ball") {
			InstanceAttribute<StageManager>.Instance.StageState.Clear();
			state = PresonerState.Die;
			StopRigidbody();
			DieAnimation();
		}
	}

	private bool CanGoPreson() {
		// Eating blocks sensor-driven movement, but the character can still be killed.
		return CanKillPreson() && ((PresonerState)state != PresonerState.Eat);
	}

	private bool CanKillPreson() {
		return InstanceAttribute<StageManager>.Instance.StageState.CanGoPreson && 
			((PresonerState)state != PresonerState.Stop && 
			 (PresonerState)state != PresonerState.Die);
	}

	public void EnterCollision(Collider2D collider, PresonerSensorType type) {
		StayCollision(collider, type);
	}
	
	public void StayCollision(Collider2D collider, PresonerSensorType type) {
		if (!CanGoPreson()) {
			return;
		}
		if ((PresonerState)state == PresonerState.MoveDown) {
			SoundFXManager.Play ("rat1");
		}
		Plate plate = Plate.Get(collider.gameObject);
		switch (type) {
			case PresonerSensorType.Right:
				// While falling, the recorded height keeps its previous value.
				if (plate != null && (PresonerState)state != PresonerState.MoveDown) {
					mOnPlateId = plate.GetHeight();
				}
				if (!mIsUpper) {
					state = PresonerState.MoveRight;
				}
				collisionPlates.Add(Plate.Get(collider.gameObject));
				break;
			case PresonerSensorType.Up:
				if (plate != null && mOnPlateId == plate.GetHeight()) {
					return;
				}
				mIsUpper = true;
				state = PresonerState.MoveUp;
				break;
		}
	}
	
	public void ExitCollision (Collider2D collider, PresonerSensorType type) {
		if (!CanGoPreson()) {
			return;
		}
		switch (type) {
			case PresonerSensorType.Right:
				state = PresonerState.MoveRight;
				mIsUpper = false;
				break;
			case PresonerSensorType.Up:
				collisionPlates.Remove(Plate.Get(collider.gameObject));
				// Falls only when no recorded plate remains and no climb is active. The idle
				// animation plays during the descent.
				if (collisionPlates.Count == 0 && !mIsUpper) {
					state = PresonerState.MoveDown;
					animation.Play("Presoner.Idle");
				}
				break;
		}
	}
	
	public void Stop() 
	{
		state = PresonerState.Stop;
		rigidbody2D.gravityScale = 0;
		StopRigidbody();
	}
	
	public void Go() {
		state = PresonerState.Start;
		SoundFXManager.Play("rat1");
	}
	
	public bool Eat() {
		if (!CanGoPreson()) {
			return false;
		}
		
		state = PresonerState.Eat;
		StopRigidbody();
		rigidbody2D.gravityScale = 0;
		animation.Play("Presoner.Run");
		return true;
	}
	
	public void GoRun() {
		// Die is final: GoRun leaves a dead character as it is.
		if ((PresonerState)state != PresonerState.Die) {
			state = PresonerState.Run;
			animation.Play("Presoner.Run");
			rigidbody2D.gravityScale = 1;
		}
	}
	
	private void OnStart() {
		Collider2D[] colliders = GetComponentsInChildren<Collider2D>();
		foreach (Collider2D collider in colliders) {
			collider.enabled = true;
		}
		transform.rotation = Quaternion.identity;
		rigidbody2D.gravityScale = 1;
		Vector2 speed = InstanceAttribute<StageManager>.Instance.GetPresonerSpeed();
		rigidbody2D.velocity = new Vector2(speed.x, 0);
		rigidbody2D.angularVelocity = 0;
		GoNext();
	}
	
	private void OnRun() {
		transform.rotation = Quaternion.identity;
		// When horizontal speed is nearly zero or negative, a rightward force of 8.5 is added on
		// each call. Otherwise only the spin is cancelled.
		if (rigidbody2D.velocity.x < 0.0001f) {
			rigidbody2D.AddForce (Vector2.right * 8.5f);
		} else {
			rigidbody2D.angularVelocity = 0;
		}
	}
	
	private void OnMoveRight() {
		transform.rotation = Quaternion.identity;
		Vector2 speed = InstanceAttribute<StageManager>.Instance.GetPresonerSpeed();
		rigidbody2D.velocity = new Vector2(speed.x, 0);
		rigidbody2D.angularVelocity = 0;
		GoRun();
	}
	
	private void OnMoveUp() {
		transform.rotation = Quaternion.identity;
		Vector2 speed = InstanceAttribute<StageManager>.Instance.GetPresonerSpeed();
		// A climb uses a small fixed rightward drift of 0.2 and the stage's vertical speed.
		rigidbody2D.velocity = new Vector2(0.2f, speed.y);
		rigidbody2D.angularVelocity = 0;
		GoRun();
	}
	
	private void OnMoveDown() {
		transform.rotation = Quaternion.identity;
		Vector2 speed = InstanceAttribute<StageManager>.Instance.GetPresonerSpeed();
		// The fall uses half the horizontal speed and keeps the vertical speed rounded to tenths,
		// so -1.26 becomes -1.3. A negative angular velocity tips the character clockwise.
		rigidbody2D.velocity = new Vector2(speed.x/2, Round(rigidbody2D.velocity.y)) ;
		rigidbody2D.angularVelocity = -57;
	}
	
	private void StopRigidbody() {
		rigidbody2D.velocity = Vector2.zero;
		rigidbody2D.angularVelocity = 0;
		rigidbody2D.Sleep();
	}
	
	private void DieAnimation() {
		animation.Play("Presoner.Die");
		// The very small mass makes the torque of 2 spin the body hard.
		rigidbody2D.mass = 0.004f;
		rigidbody2D.AddTorque(2);		
	}
	
	private float Round(float v) {
		return Mathf.Round(v*10)/10;
	}	
}
