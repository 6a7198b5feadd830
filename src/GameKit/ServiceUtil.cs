using UnityEngine;

namespace GameKit {

	/// <summary>
	/// Finds the services that live on the root scene.
	/// </summary>
	public struct ServiceUtil {

		/// <summary>
		/// The active service component of type T, or null when there is none.
		/// </summary>
		public static T Service<T> () where T : Component
		{
			return Object.FindObjectOfType<T> ();
		}
	}
}
