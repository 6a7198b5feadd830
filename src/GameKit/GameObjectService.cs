/*
 * Provides helpers for instantiating prefabs and for re-parenting, activating or clearing
 * GameObjects; other code reaches them through ServiceUtil. The overloads that take a parent copy
 * the prefab's local position, scale and rotation onto the clone after parenting, so the clone
 * sits under its new parent as the prefab was authored. The position overload sets that position
 * without parenting, and the two-argument BelongToParentGameObject keeps the clone's own local
 * values.
 */
using UnityEngine;

namespace GameKit
{
	public class GameObjectService : MonoBehaviour
	{
		void Start ()
		{

		}
	
		void Update ()
		{
	
		}

		/// <summary>
		/// 输入一个预制件，创建游戏实例
		/// </summary>
		/// <returns>The game object.</returns>
		/// <param name="prefab">Prefab.</param>
		public GameObject CreateGameObject (GameObject prefab, GameObject parent)
		{
			GameObject clone = (GameObject)Instantiate (prefab);
			// Assigning parent keeps the world transform, so the local values are reassigned from
			// the prefab right after.
			clone.transform.parent = parent.transform;
			clone.transform.localPosition = prefab.transform.localPosition;
			clone.transform.localScale = prefab.transform.localScale;
			clone.transform.localRotation = prefab.transform.localRotation;
			return clone;
		}

		/// <summary>
		/// 输入一个预制件，创建游戏实例
		/// </summary>
		/// <returns>The game object.</returns>
		/// <param name="prefab">Prefab.</param>
		public GameObject CreateGameObject (GameObject prefab,Vector3 localPosition)
		{
			GameObject clone = (GameObject)Instantiate (prefab);
			clone.transform.localPosition = localPosition;
			clone.transform.localScale = prefab.transform.localScale;
			clone.transform.localRotation = prefab.transform.localRotation;
			return clone;
		}


		/// <summary>
		/// Belongs to parent game object.
		/// </summary>
		/// <param name="clone">Clone.</param>
		/// <param name="prefab">Prefab.</param>
		/// <param name="parent">Parent.</param>
		public void BelongToParentGameObject (GameObject clone,GameObject prefab, GameObject parent)
		{
			clone.transform.parent = parent.transform;
			clone.transform.localPosition = prefab.transform.localPosition;
			clone.transform.localScale = prefab.transform.localScale;
			clone.transform.localRotation = prefab.transform.localRotation;
		}

		public void BelongToParentGameObject (GameObject clone, GameObject parent)
		{
			// Local values are saved first because reparenting preserves world placement and would
			// change them; they are then reapplied relative to the new parent.
			Vector3 localPosition = clone.transform.localPosition;
			Vector3 localScale = clone.transform.localScale;
			Quaternion localRotation = clone.transform.localRotation;
			clone.transform.parent = parent.transform;
			clone.transform.localPosition = localPosition;
			clone.transform.localScale = localScale;
			clone.transform.localRotation = localRotation;
		}

		/// <summary>
		/// Sets the active.
		/// </summary>
		/// <param name="parent">Parent.</param>
		/// <param name="value">If set to <c>true</c> value.</param>
		public void SetActiveWithAllChild (GameObject parent, bool value)
		{
			// The parent is always activated whatever value is; only its direct children take
			// value.
			parent.SetActive (true);
			foreach (Transform child in parent.transform) {
				child.gameObject.SetActive (value);
			}
		}

		public void RemoveAllChildWithout<T> (GameObject parent) where T : Component
		{
			foreach (Transform child in parent.transform) {
				// Children carrying a T component are kept. Destroy takes effect at the end of the
				// frame, so the loop still visits every child.
				if (!child.gameObject.GetComponent<T> ()) {
					Destroy (child.gameObject);
				}
			}
		}
	}
}
