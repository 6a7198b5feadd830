/*
 * Jack item that lifts the plate at its place index. StartPresoner binds the plate, raises the
 * sorting orders, records both start positions and enters Delay. After the delay the work
 * animation starts, and the OnBegan and OnFinished methods switch between Work and Standby and set
 * the plate's isJacking flag. In Work, the plate moves by the same offset the body has moved. The
 * animator pauses while the plate reports a collision.
 */
using UnityEngine;

public class Jack : StatefulObject, IItemNotifyReceiver {
	
	private const string PrefabPath = "Battle/Prefabs/Jack";
	
	private const float StartPositionY = 1f;
	
	private int mPlaceId;
	private float mDelay;
	private Plate mPlate;
	private GameObject mBody;
	
	private Vector3 mStartPlatePosition;
	private Vector3 mStartBodyPosition;
	
	private float mDelayTime;
	
	private static float GetLocalPositionX(int placeId) {
		// For example, placeId 3 gives a local x of 2.9.
		return placeId - 0.1f;
	}
	
	public static Jack Create(Transform parent, JackItem item) {
		Vector3 position = new Vector3(GetLocalPositionX(item.placeId), StartPositionY, 0);
		
		GameObject prefab = Resources.Load<GameObject>(PrefabPath);
		GameObject jack = (GameObject)Instantiate(prefab, parent.position + position, prefab.transform.rotation);
		jack.name = "Jack";
		jack.transform.parent = parent;
		Jack script = jack.GetComponent<Jack>();
		
		script.mPlaceId = item.placeId;
		script.mDelay = item.delay;
		
		return script;
	}
	
	void Awake() {
		EnableState(typeof(JackState));
		
		AddState(JackState.Delay, OnDelay);
		AddState(JackState.Work, OnWork);
	}
	
	protected void FixedUpdate() {
		// base.FixedUpdate is not called until StartPresoner has bound a plate.
		if (mPlate != null) {
			if (mPlate.isCollision) {
				// Freezing the animator also holds the body, and so the plate, while the plate is
				// colliding.
				GetComponent<Animator>().speed = 0;
			} else{
				GetComponent<Animator>().speed = 1;
			}
			base.FixedUpdate();
		}
	}
	
	void OnDelay() {
		mDelayTime += Time.fixedDeltaTime;
		
		if(mDelayTime > mDelay){
			state = JackState.Standby;
			GetComponent<Animator>().Play("Jack.Work");
		}
	}
	
	void OnWork() {
		// plate = startPlate − (startBody − body): if the body has risen 0.34 from y 0 and the
		// plate started at y 1, the plate moves to 1.34, which rounds to 1.3.
		mPlate.transform.localPosition = Round(mStartPlatePosition - (mStartBodyPosition - mBody.transform.localPosition));
	}
	
	public void OnBeganWorkUp() {
		// isJacking stays set from the start of the upward stroke until OnFinishedWorkDown clears
		// it.
		mPlate.isJacking = true;
		state = JackState.Work;
		if (CanPlaySound()) {
			SoundFXManager.Play("jack");
		}
	}
	
	public void OnFinishedWorkUp() {
		state = JackState.Standby;
	}
	
	public void OnBeganWorkDown() {
		state = JackState.Work;
		if (CanPlaySound()) {
			SoundFXManager.Play("jack");
		}
	}
	
	public void OnFinishedWorkDown() {
		state = JackState.Standby;
		mPlate.isJacking = false;
	}
	
	public void StartPresoner () {
		mPlate = InstanceAttribute<PlateManager>.Instance.PlacedPlates[mPlaceId];
		mBody = transform.Find("Body").gameObject;
		SpriteRenderer renderer = mBody.GetComponent<SpriteRenderer>();
		// Sorting order rises with placeId, and the arm sits one level above its body.
		renderer.sortingOrder += mPlaceId;
		SpriteRenderer armRenderer = transform.Find("Arm").GetComponent<SpriteRenderer>();
		armRenderer.sortingOrder += (mPlaceId + 1);
		
		mStartBodyPosition = mBody.transform.localPosition;
		mStartPlatePosition = mPlate.transform.localPosition;
		state = JackState.Delay;
	}
	
	private Vector3 Round(Vector3 val) {
		return new Vector3(Round(val.x), Round(val.y), 0);
	}
	
	private float Round(float val) {
		// Rounds to tenths; the Vector3 overload also drops z.
		return Mathf.Round(val * 10f) / 10f;
	}
	
	private bool CanPlaySound() {
		// Jack sounds are muted during the staff roll.
		return (State)InstanceAttribute<StageManager>.Instance.StageState.state != State.StaffRoll;
	}
}
