/*
 * Blinks a UILabel by swapping its text between the text captured in Awake and an empty string
 * whenever an added CallBackPerInterval fires; StartAnimating sets the period and enables that
 * timer, and StopAnimating pauses it.
 */
using System;
using UnityEngine;

[RequireComponent (typeof(UILabel))]
public class BlinkLabelFunction : MonoBehaviour {

	private CallBackPerInterval callbackPerInterval;

	private UILabel label;

	private string text;

	void Awake ()
	{

		if (label == null) {
			label = GetComponent<UILabel> ();
		}

		text = label.text;

		callbackPerInterval = gameObject.AddComponent <CallBackPerInterval>();
		callbackPerInterval.Callback = new Action (doPerInterval);
	}
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void doPerInterval ()
	{
		if (string.IsNullOrEmpty(label.text)) {
			label.text = text;
		} else {
			label.text = string.Empty;
		}
	}

	public void StartAnimating (float interval)
	{
		callbackPerInterval.Interval = interval;
		callbackPerInterval.Doing = true;
	}

	public void StopAnimating ()
	{
		// Pausing leaves the label as the last toggle set it, which may be empty.
		callbackPerInterval.Doing = false;
	}
}
