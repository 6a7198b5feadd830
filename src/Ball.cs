/*
 * Drives a ball prefab with two rigidbodies, its own and its tail's, whose physics stays frozen
 * until Go turns on colliders and gravity. Public calls set the state, and the handlers registered
 * in Awake respond. WakeUp plays an animation and switches to Run. Run watches for zero velocity
 * and switches to Sleep, which plays the sleep clip and switches to Stop. Stop and Die both freeze
 * the rigidbodies. Create and Reset both read the prefab's transform, so Reset puts the ball back
 * in its spawn pose.
 */
using UnityEngine;

public class Ball : StatefulObject {
	
	[SerializeField] private GameObject tail;
	
	private float stopTime;
	
	private static GameObject GetPrefab() {
		return Resources.Load<GameObject>("Battle/Prefabs/Ball");
	}
	
	/// <summary>
	/// The Animator is looked up on every access, not cached.
	/// </summary>
	private Animator mAnimator { get { return GetComponentInChildren<Animator>(); } }
	
	public static Ball Create(Transform parent){
		GameObject prefab = GetPrefab();
		// The prefab's stored position is treated as an offset from the parent's position.
		GameObject ball = (GameObject)Instantiate(prefab, prefab.transform.position + parent.position, prefab.transform.rotation);
		ball.transform.parent = parent;
		// Assigning transform.parent keeps world scale and so can change localScale; copying the
		// prefab's localScale afterwards undoes that.
		ball.transform.localScale = prefab.transform.localScale;
		// Bom and Killer match on this exact name in their collision checks.
		ball.name = "Ball";
		
		Ball script = ball.GetComponent<Ball>();
		return script;
	}
	
	void Awake() {
		EnableState(typeof(BallState));
		
		AddState(BallState.Standby, OnStandby);
		AddState(BallState.Sleep, OnSleep);
		AddState(BallState.WakeUp, OnWakeUp);
		AddState(BallState.Stop, OnStop);
		AddState(BallState.Die, OnStop);
		AddState(BallState.Run, OnRun);
		
		// Colliders stay off until Go, and speed 0 holds the animator on the sleep pose until
		// Sleep sets it back to 1.
		foreach (Collider2D col in GetComponentsInChildren<Collider2D>()) {
			col.enabled = false;
		}
		
		mAnimator.Play("Balloon.Sleep");
		mAnimator.speed = 0f;
	}
	
	public void Stop() {
		state = BallState.Stop;
	}
	
	private void OnStandby() {
		StopRigidbody(rigidbody2D);
		StopRigidbody(tail.rigidbody2D);
		transform.rotation = Quaternion.identity;
	}
	
	private void OnSleep() {
		mAnimator.Play("Balloon.Sleep");
		state = BallState.Stop;
	}
	
	private void OnWakeUp() {
		mAnimator.Play("Balloon.WakeUp");
		state = BallState.Run;
	}
	
	private void OnStop() {
		StopRigidbody(rigidbody2D);
		StopRigidbody(tail.rigidbody2D);
	}
	
	private void OnRun() {
		// The comparison is exact, so any nonzero velocity resets the counter, and only just over
		// one second of unbroken stillness sends the ball to Sleep.
		if (rigidbody2D.velocity == Vector2.zero) {
			stopTime += Time.fixedDeltaTime;
			if (stopTime > 1f) {
				state = BallState.Sleep;
			}
		} else {
			stopTime = 0f;
		}
	}
	
	public void Go() {
		foreach (Collider2D col in GetComponentsInChildren<Collider2D>()) {
			col.enabled = true;
		}
		
		rigidbody2D.gravityScale = 1f;
		tail.rigidbody2D.gravityScale = 1f;
		state = BallState.WakeUp;
		
		SoundFXManager.Play("cat1");
	}
	
	/// <summary>
	/// Gravity is zeroed along with velocity so the body stays put after Sleep until Go restores a
	/// gravityScale of 1.
	/// </summary>
	private void StopRigidbody(Rigidbody2D r) {
		r.velocity = new Vector2(0, 0);
		r.angularVelocity = 0f;
		r.gravityScale = 0f;
		r.Sleep();
	}
	
	public void Reset () {
		GameObject prefab = GetPrefab();
		// The prefab's world position is used as a local position, matching the offset applied in
		// Create.
		transform.localPosition = prefab.transform.position;
		transform.rotation = prefab.transform.rotation;
	}
	
	public void Die() {
		state = BallState.Die;
	}
	
	public void Sleep() {
		mAnimator.speed = 1f;
		state = BallState.Sleep;
	}
}
