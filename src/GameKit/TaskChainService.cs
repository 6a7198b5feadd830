/*
 * Runs a dictionary of actions as one coroutine in enumeration order, waiting each entry's value
 * in seconds after its action when the value is positive. TaskQueue only returns an empty
 * dictionary for the caller to fill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameKit {
	public class TaskChainService : MonoBehaviour {

		public Dictionary<Action, float> TaskQueue ()
		{
			return new Dictionary<Action, float> ();
		}

		public void doTaskChain (Dictionary<Action, float> taskChain)
		{
			StartCoroutine (doTask (taskChain));
		}

		IEnumerator doTask (Dictionary<Action, float> taskChain)
		{
			foreach (var task in taskChain) {
				Action action = task.Key;
				float interval = task.Value;

				action ();
				if (interval > 0) {
					yield return new WaitForSeconds (interval);
				}
			}
		}
	}
}
