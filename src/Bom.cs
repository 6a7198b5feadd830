/*
 * Bomb item built from a BomItem. A trigger contact with the ball lights it, and the fuse then
 * counts down on a label while the sprite blinks. When the fuse runs out it pushes the ball away
 * with a force that shrinks with distance, then plays the explosion animation and sound.
 */
using UnityEngine;

public class Bom : StatefulObject {
	
	private const float MaxPower = 50000f;
	private const float MinPower = 0f;
	
	private const float MaxDistance = 2.5f;
	
	private const string PrefabPath = "Battle/Prefabs/Bom";
	
	[SerializeField] private ScoreLabelController delayLabel;
	[SerializeField] private SpriteRenderer renderer;
	
	float mLightingTime;
	float mDelay;
	
	Transform mBall;
	
	public static Bom Create(Transform parent, BomItem item){
		Vector3 position = item.position;
		
		GameObject prefab = Resources.Load<GameObject>(PrefabPath);
		GameObject bom = (GameObject)Instantiate(prefab, parent.position + position, prefab.transform.rotation);
		bom.name = "Bom";
		bom.transform.parent = parent;
		
		Bom script = bom.GetComponent<Bom>();
		// The delay is halved here, and GetDelayCount doubles the remaining time, so the label
		// counts half-second steps: a delay of 3 gives mDelay 1.5, the label starts at 3 and shows
		// ceil(0.9×2)=2 after 0.6 s.
		script.mDelay = item.delay / 2;
		
		return script;
	}
	
	void Awake() {
		EnableState(typeof(BomState));
		AddState(BomState.Lighted, OnLighted);
		AddState(BomState.Exploded, OnExploded);
		AddState(BomState.Gone, OnGone);
		
		mLightingTime = 0;
		
		// Reads StageManager's Ball in Awake, so the ball has to exist before any bomb is created.
		mBall = InstanceAttribute<StageManager>.Instance.Ball.transform;
	}
	
	void Start () {
		delayLabel.SetNumber(GetDelayCount());
	}
	
	private int GetDelayCount() {
		return Mathf.CeilToInt((mDelay - mLightingTime) * 2f);
	}
	
	void OnTriggerEnter2D (Collider2D collider) {
		// Only an unlit bomb reacts, and only to a collider named "Ball".
		if ((BomState)state == BomState.None && collider.name == "Ball") {
			GoNext();
		}
	}
	
	void OnLighted() {
		if (mDelay < mLightingTime) {
			GoNext();
		}
		
		Color color = renderer.color;
		// Alpha is 0.5+0.5·cos(6πt), which swings between 1 and 0 and completes a cycle every 1/3
		// second.
		renderer.color = new Color(color.r, color.g, color.b, 0.5f + 0.5f * Mathf.Cos(mLightingTime * 6 * Mathf.PI));
		delayLabel.SetNumber(GetDelayCount());
		mLightingTime += Time.deltaTime;
	}
	
	void OnGone() {
		
	}
	
	void OnExploded() {
		Vector3 direction = mBall.position - transform.position;
		
		// Distance is rounded to hundredths, then power = 50000 − 20000·d; at d = 1.0 power is
		// 30000, and at 2.5 or more it is ≤ 0, so no force is applied.
		float power = MaxPower - 20000f * Round(direction.magnitude);
		Debug.Log("distance=" + Round(direction.magnitude) + "(" + direction.magnitude + ") power=" + power + " ball=" + mBall.position);
		if (power > 0) {
			mBall.rigidbody2D.AddForce(direction.normalized * power);
		}
		
		renderer.color = Color.white;

		GetComponentInChildren<Animator>().Play("Bom.Bomb");
		SoundFXManager.Play("bom");
		
		GoNext();
	}
	
	private float Round(float v) {
		return Mathf.Round(v * 100f) / 100f;
	}
}
