using System;
using UnityEngine;

/// <summary>
/// Calls Callback at most once per frame whenever Interval has elapsed while Doing is set.
/// </summary>
public class CallBackPerInterval : MonoBehaviour {

	public Action Callback;

	public float Interval = 0.2f;
	public bool  Doing = false;

	private float tmpTime;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

		if (Doing && Callback != null) {

			tmpTime += Time.deltaTime;
			if (tmpTime >= Interval) {
				Callback ();
				// Overshoot is dropped. With Interval 0.2 and frames of 0.15 s, calls come every
				// 0.3 s.
				tmpTime = 0;
			}

		}
	
	}
}
