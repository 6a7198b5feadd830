/*
 * Cheese item that holds a Presoner while it eats. On trigger contact the cheese starts eating
 * only if Presoner.Eat returns true. It then counts the remaining time down on a label, and when
 * the delay has passed it sets the Presoner running again and destroys itself.
 */
using UnityEngine;

public class Cheese : StatefulObject {
	
	private const string PrefabPath = "Battle/Prefabs/Cheese";
	
	[SerializeField] private ScoreLabelController delayLabel;
	
	float mEatingTime;
	float mDelay;
	
	[SerializeField] private Animator animator;
	
	private Presoner mPresoner;
		
	public static Cheese Create(Transform parent, CheeseItem item){
		Vector3 position = item.position;
		
		GameObject prefab = Resources.Load<GameObject>(PrefabPath);
		GameObject cheese = (GameObject)Instantiate(prefab, parent.position + position, prefab.transform.rotation);
		cheese.name = "Cheese";
		cheese.transform.parent = parent;
		
		Cheese script = cheese.GetComponent<Cheese>();
		// Halved, as in Bom, so the label shows double the remaining seconds, rounded up.
		script.mDelay = item.delay / 2;
		
		return script;
	}
	
	void Awake() {
		EnableState(typeof(CheeseState));
		AddState(CheeseState.Eating, OnEating);
		
		mEatingTime = 0;
	}
	
	void Start() {
		delayLabel.SetNumber(GetDelayCount());
	}
	
	private int GetDelayCount() {
		return Mathf.CeilToInt((mDelay - mEatingTime) * 2f);
	}
	
	void OnTriggerEnter2D (Collider2D collider) {
		// Only uneaten cheese reacts, and only to "Presoner"; the component is kept so OnEating
		// can release it later.
		if ((CheeseState)state == CheeseState.None && collider.name == "Presoner") {
			mPresoner = collider.GetComponent<Presoner>();
			if (mPresoner.Eat()){
				animator.Play("Cheese.Eat");
				GoNext();
			}
		}
	}
	
	void OnEating() {
		// Each call advances the eating time by one fixed step.
		mEatingTime += Time.fixedDeltaTime;
		delayLabel.SetNumber(GetDelayCount());
		
		if (mDelay < mEatingTime) {
			GoNext();
			mPresoner.GoRun();
			Destroy(gameObject);
		}
	}
	
	public void OnVite() {
		SoundFXManager.Play("cheese");
	}
}
