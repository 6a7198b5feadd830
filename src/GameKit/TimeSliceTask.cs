/*
 * Wraps an asynchronous request in a coroutine: doRequest starts the request and yields each frame
 * until isDone reports true, then copies the request's response and stamps it with the request's
 * tag. Subclasses of the two abstract classes supply the work, the completion check, the response
 * object and the completion action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameKit {

	public class TimeSliceTask : MonoBehaviour
	{

		public  TimeSliceTaskRequest   request   { get; private set; }
		public TimeSliceTaskResponse response  { get; private set; }
		
		public IEnumerator doRequest(TimeSliceTaskRequest request){

			this.request = request;
			this.request.doRequest ();

			while (!this.request.isDone()) {
				yield return null;
			}

			response = this.request.response;
			response.tag = this.request.tag;

		}
	}

	public abstract class TimeSliceTaskRequest
	{
		public string tag;

		public abstract void doRequest ();

		public abstract bool isDone ();

		public string    REQUESTTAG     { get; protected set; }
		public Action<TimeSliceTaskResponse>   completeAction { get; protected set; }
		public TimeSliceTaskResponse response 		   { get; protected set; }

	}

	public abstract class TimeSliceTaskResponse
	{
		public string tag;
		public bool   isError { get; protected set; }
	}
}
