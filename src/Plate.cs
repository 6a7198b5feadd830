/*
 * Represents one plate in the row. Create loads a prefab chosen by plate id, parents it and snaps
 * its local position to tenths. Select and Unselect tween the colour of the child sprite.
 * OnCompleteUnselect switches the material's `_Enabled` flag off once the fade ends. Physics
 * callbacks and PlateSensor set isCollision, and GetHeight reports the id plus one while isJacking
 * is set.
 */
using UnityEngine;

public class Plate : MonoBehaviour {
	private const string PrefabPath = "Battle/Prefabs/Plates/Plate";
	private const int PlaneCount = 12;
	public int id;
	public int placeId = -1;
	public bool isCollision = false;
	public bool isJacking = false;
	public bool movable = true;

	private readonly Color SelectedColor = new Color((float)178 / 256, (float)195 / 256, 0);
	private readonly Color UnselectedColor = new Color(0.6f, 0.6f, 0.5f);
	private const int SelectedSortOrder = 1;
	private const int UnselectedSortOrder = 0;

	public static Plate Create(Transform transform, int plateId, Vector3 localPosition) {
		// The plate id is appended to the prefix, so id 3 loads "Battle/Prefabs/Plates/Plate3".
		GameObject prefab = Resources.Load<GameObject>(PrefabPath+plateId);
		GameObject gameObject = (GameObject)Instantiate(prefab, transform.position + localPosition, prefab.transform.rotation);
		gameObject.name = "Plate";
		gameObject.transform.parent = transform;
		// Snaps the position after parenting, for example a local x of 2.97 becomes 3.0, and z is
		// forced to 0.
		gameObject.transform.localPosition = Round(gameObject.transform.localPosition);
		Plate plate = gameObject.GetComponent<Plate>();
		plate.isCollision = false;
		return plate;
	}
	
	private static Vector3 Round(Vector3 val) {
		return new Vector3(Round(val.x), Round(val.y), 0);
	}
	
	private static float Round(float val) {
		// Rounds to one decimal place: 1.26 times 10 is 12.6, which rounds to 13, and 13 divided
		// by 10 gives 1.3.
		return Mathf.Round(val*10) / 10;
	}
	
	/// <summary>
	/// Colliders sit on child objects, so the Plate is found on the parent. The result is null when
	/// there is no object or no parent.
	/// </summary>
	public static Plate Get(GameObject gameObject) {
		if (gameObject != null && gameObject.transform.parent != null ) {
			return gameObject.transform.parent.GetComponent<Plate>();
		}
		return null;
	}
	
	public void Select() {
		SpriteRenderer marker = GetComponentInChildren<SpriteRenderer>();
		marker.sortingOrder = SelectedSortOrder;
		marker.material.SetFloat("_Enabled", 1);
		// Resets to the unselected tint first, so every fade toward SelectedColor starts from the
		// same colour.
		marker.material.color = UnselectedColor;
		iTween.ColorTo(marker.gameObject, SelectedColor, 0.3f);
	}
	
	public void Unselect() {
		SpriteRenderer marker = GetComponentInChildren<SpriteRenderer>();
		marker.sortingOrder = UnselectedSortOrder;
		iTween.ColorTo(marker.gameObject, iTween.Hash(
			"color", UnselectedColor,
			"time", 0.3f,
			"oncomplete", "OnCompleteUnselect",
			"oncompletetarget", this.gameObject));
	}
	
	/// <summary>
	/// iTween invokes this by message name on this object when the Unselect fade finishes. The flag
	/// is cleared only then, so the colour does not jump mid-fade.
	/// </summary>
	void OnCompleteUnselect() {
		SpriteRenderer marker = GetComponentInChildren<SpriteRenderer>();
		marker.material.SetFloat("_Enabled", 0);
		marker.material.color = Color.white;
	}

	void OnCollisionEnter2D(Collision2D collider) {
		isCollision = true;
	}
	
	void OnCollisionExit2D(Collision2D collider) {
		isCollision = false;
	}
	
	/// <summary>
	/// For example, id 4 reports a height of 5 while jacking.
	/// </summary>
	public int GetHeight() {
		return  isJacking ? id+1 : id;
	}
}
