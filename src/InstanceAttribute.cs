using UnityEngine;

/// <summary>
/// Gives a component a static Instance: the first active T found, kept for as long as it lives,
/// so it is still reached while its object is being deactivated.
/// </summary>
public class InstanceAttribute<T> : MonoBehaviour where T : MonoBehaviour {

	private static T instance;

	public static T Instance {
		get {
			// A destroyed instance compares equal to null, so a new one is looked up then.
			if (instance == null) {
				instance = FindObjectOfType<T>();
			}
			return instance;
		}
	}
}
