/*
 * Projectile item placed at x 14 and the item's height. StartPresoner advances it into its delay,
 * and after the delay it gets a velocity of (−2, 0) and plays a sound. Any collision with the
 * object named "Ball" ends the stage in game over.
 */
using UnityEngine;

public class Killer : StatefulObject, IItemNotifyReceiver {
	
	private const string PrefabPath = "Battle/Prefabs/Killer";
	
	static readonly Vector2 FlyVelocity = new Vector2(-2f, 0f);
	private float mDelay;
	private float mDelayTime;
	
	public static Killer Create (Transform parent, KillerItem item) {
		Vector3 position = new Vector3(14, item.height, 0);
		
		GameObject prefab = Resources.Load<GameObject>(PrefabPath);
		GameObject killer = (GameObject)Instantiate(prefab, parent.position + position, prefab.transform.rotation);
		killer.name = "Killer";
		killer.transform.parent = parent;
		Killer script = killer.GetComponent<Killer>();
		
		script.mDelay = item.delay;
		
		return script;
	}
	
	void Awake() {
		EnableState(typeof(KillerState));
		AddState(KillerState.Delay, OnDelay);
	}
	
	public void StartPresoner() {
		GoNext();
	}
	
	private void OnDelay() {
		mDelayTime += Time.fixedDeltaTime;
		
		// The comparison is strict, so a delay of 0 fires on the first step.
		if(mDelayTime > mDelay){
			// Velocity is set only once; after that the motion is left to the physics engine.
			GetComponent<Rigidbody2D>().velocity = FlyVelocity;
			SoundFXManager.Play("killer");
			GoNext();
		}
	}
	
	void OnCollisionEnter2D(Collision2D collider) {
		if(collider.gameObject.name == "Ball"){
			InstanceAttribute<StageManager>.Instance.StageState.Gameover();
		}
	}
}
