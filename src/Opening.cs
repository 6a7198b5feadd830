/*
 * Stage intro banner. Show writes the stage number and plays the show animation. The banner
 * finishes either through OnStartHiding or through a click in Update, which also plays the hide
 * animation. Both paths call StageManager.Replace and destroy the banner two seconds later.
 */
using UnityEngine;

public class Opening : MonoBehaviour {
	
	private const string PrefabPath = "Battle/Prefabs/Opening";
	
	[SerializeField] private ScoreLabelController stageNo;
	
	/// <summary>
	/// mHiding keeps Finish from running twice.
	/// </summary>
	private bool mHiding;
	
	public static Opening Create (Transform parent) {
		GameObject prefab = Resources.Load<GameObject>(PrefabPath);
		GameObject opening = (GameObject)Instantiate(prefab, parent.position + prefab.transform.localPosition, prefab.transform.rotation);
		opening.name = "Opening";
		opening.transform.parent = parent;
		
		Opening script = opening.GetComponent<Opening>();
		return script;
	}
	
	public void Show() {
		stageNo.SetNumber(InstanceAttribute<StageManager>.Instance.currentStage);
		
		GetComponent<Animator>().Play("Opening.Show");
		mHiding = false;
	}
	
	public void OnSound() {
		SoundFXManager.Play("opening");
	}
	
	public void OnStartHiding() {
		mHiding = true;
		Finish();
	}
	
	public void Update() {
		if (!mHiding && InputInterface.isClick()) {
			GetComponent<Animator>().Play("Opening.Hide");
			mHiding = true;
			Finish();
		}
	}
	
	private void Finish() {
		InstanceAttribute<StageManager>.Instance.Replace();
		Destroy(gameObject, 2f);
	}
}
