using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameKit;

namespace GameKit {
	public class TimeSliceTaskService : MonoBehaviour {

		/// <summary>
		/// Checks whether a request with the given tag is running.
		/// </summary>
		/// <returns><c>true</c>, if an object with the tag exists, <c>false</c> otherwise.</returns>
		/// <param name="requestTag">Request tag.</param>
		public bool hasRequest(string requestTag){

			// FindWithTag throws for an undefined tag and only sees active objects.
			GameObject taskObject = GameObject.FindWithTag (requestTag);
			if (taskObject == null) {
				return false;
			}
			return true;
		}

		public void sendRequest (TimeSliceTaskRequest request)
		{
			StartCoroutine ("sendRequest_coroutine", request);
		}

		IEnumerator sendRequest_coroutine (TimeSliceTaskRequest request)
		{

			// While the task object exists, hasRequest reports this request as running.
			GameObject taskObject = new GameObject ();
			taskObject.tag = request.REQUESTTAG;
			TimeSliceTask task = taskObject.AddComponent ("TimeSliceTask") as TimeSliceTask;
			yield return StartCoroutine (task.doRequest (request));

			TimeSliceTaskResponse response = task.response;
			// completeAction runs before the task object is destroyed, so hasRequest is still true
			// inside it. completeAction must be set.
			task.request.completeAction (response);

			Destroy (taskObject);
		}

	}
}
