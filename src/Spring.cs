/*
 * Builds a spring from a prefab, drops it onto a slot and launches the ball upward when the ball
 * lands on it. The spring hangs motionless above its slot until StartPresoner turns gravity on.
 * Hitting the plate snaps it into its column, freezes it and makes it a trigger. The ball entering
 * that trigger switches to the collapse state, where OnCollapse tracks the shrinking gap and peak
 * fall speed, squashes the spring graphic, then fires the ball and resets.
 */
using UnityEngine;

public class Spring : StatefulObject, IItemNotifyReceiver {
	private const string PrefabPath = "Battle/Prefabs/Spring";
	private const float StartPositionY = 8.0f;
	/// <summary>
	/// Gap between spring and ball at or below which compression ends and the launch happens.
	/// </summary>
	private const float MinDistance = 0.60f;
	private const float Height = 0.50f;
	private int mPlaceId;
	private GameObject mBall = null;
	private float mPower = 0.0f;
	[SerializeField]
	private GameObject springObject = null;
	/// <summary>
	/// Smallest rounded gap seen during the current collapse; starting at MaxValue lets the first
	/// reading always be accepted.
	/// </summary>
	private float mDistance = float.MaxValue;

	private static float GetLocalPositionX(int placeId) {
		// Example: placeId 3 gives local x 3.09.
		return placeId + 0.09f;
	}

	private void Awake() {
		EnableState(typeof(SpringState));
		AddState(SpringState.Stop, OnStop);
		AddState(SpringState.Collapse, OnCollapse);
	}

	public static Spring Create(Transform parent, SpringItem item) {
		var position = new Vector3(GetLocalPositionX(item.placeId), StartPositionY);
		var prefab = Resources.Load<GameObject>(PrefabPath);
		var go = (GameObject) Instantiate(prefab, parent.position + position, prefab.transform.rotation);
		go.name = "Spring";
		go.transform.parent = parent;
		var spring = go.GetComponent<Spring>();
		spring.mPlaceId = item.placeId;
		// Zero gravity keeps the new spring hanging at height 8 until StartPresoner runs.
		spring.StopRigidbody();
		return spring;
	}

	private void OnCollisionEnter2D(Collision2D collider) {
		if (collider.gameObject.name == "Plate") {
			// Resets x to the slot column, then becomes a trigger so the ball passes into it and
			// raises OnTriggerEnter2D.
			transform.localPosition = new Vector3(GetLocalPositionX(mPlaceId), transform.localPosition.y);
			StopRigidbody();
			GetComponent<Collider2D>().isTrigger = true;
			state = SpringState.Stop;
		}
	}

	private void OnTriggerEnter2D(Collider2D collider) {
		if (collider.gameObject.name == "Ball") {
			state = SpringState.Collapse;
			mBall = collider.gameObject;
			SoundFXManager.Play("spring");
		}
	}

	private void StopRigidbody() {
		rigidbody2D.gravityScale = 0.0f;
		rigidbody2D.angularVelocity = 0.0f;
		rigidbody2D.velocity = new Vector2(0.0f, 0.0f);
	}

	// プリズナーが動ける様にする
	public void StartPresoner() {
		rigidbody2D.gravityScale = 1.0f;
	}

	private void OnStop() {
		transform.localPosition = Round(transform.localPosition);
		transform.rotation = Quaternion.identity;
	}

	private void OnCollapse() {
		if (mBall != null) {
			var distance = Round(Mathf.Abs(transform.position.y - mBall.transform.position.y));
			// Example: gaps 1.2, 0.9, 0.6 arrive; the first two are accepted, 0.6 is not above
			// 0.6, so the ball launches.
			if (distance <= mDistance && distance > Spring.MinDistance) {
				mDistance = distance;
				var power = Round(Mathf.Abs(mBall.rigidbody2D.velocity.y));
				if (mPower < power) {
					mPower = power;
				}
				// Example: a gap of 0.9 squashes the graphic to y scale 0.3.
				springObject.transform.localScale = new Vector3(1, mDistance - Spring.MinDistance, 1);
			} else {
				// Example: a final gap of 1.0 exceeds 0.9 and halves the power; 0.8 keeps it
				// whole.
				if (mDistance > Spring.MinDistance + 0.3f) {
					mPower /= 2;
				}
				mBall.rigidbody2D.velocity = new Vector2(mBall.rigidbody2D.velocity.x, mPower);
				Debug.Log("distance=" + mDistance + " power=" + mPower + " ball=" + mBall.transform.position);
				state = SpringState.Stop;
				mBall = null;
				// Clears the tracking state so the next ball starts a fresh collapse.
				mDistance = float.MaxValue;
				mPower = 0.0f;
				iTween.ScaleTo(springObject, Vector3.one, 0.5f);
			}
		}
	}

	// 座標を小数第一位に丸める。
	private Vector3 Round(Vector3 val) {
		return new Vector3(Round(val.x), Round(val.y));
	}
	private float Round(float val) {
		// Example: 0.64 becomes 6.4, rounds to 6, giving 0.6.
		return Mathf.Round(val * 10.0f) / 10.0f;
	}
}
