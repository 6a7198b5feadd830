/*
 * Drives a one- or two-button dialog prefab. CreateDialog instantiates it inactive under a parent.
 * ShowDialog sets the message, stores the tap actions, hooks them to the buttons and activates the
 * dialog. CloseDialog plays the scale tween back toward its from value before destroying the
 * object.
 */
using UnityEngine;
using System;
using GameKit;
using System.Collections.Generic;

public class GKUIDialog : MonoBehaviour
{
	[SerializeField]
	private UILabel Message;

	[SerializeField]
	private UIButton Button1;

	[SerializeField]
	private UIButton Button2;
	
	private Action mTappedAction1;
	private Action mTappedAction2;
	
	private TweenScale original;
	
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}
	
	public static GKUIDialog CreateDialog (GameObject prefab, GameObject parent)
	{
		GameObjectService ser = ServiceUtil.Service<GameObjectService> ();
		GameObject clone = ser.CreateGameObject (prefab, parent);
		// The dialog is returned inactive so it only appears once ShowDialog has filled it in.
		clone.SetActive (false);
		
		return clone.GetComponent<GKUIDialog> ();
	}
	
	public void ShowDialog (string message, Action tappedAction)
	{
		this.Message.text = message;
		mTappedAction1 = tappedAction;
		
		// onTap1 reads mTappedAction1 when tapped, so the action stored by the latest ShowDialog
		// is the one run.
		EventDelegate.Add (Button1.onClick, onTap1);
		
		this.gameObject.SetActive (true);
	}
	
	public void ShowDialog (string message, Action tappedAction1, Action tappedAction2)
	{
		this.Message.text = message;
		mTappedAction1 = tappedAction1;
		mTappedAction2 = tappedAction2;
		
		EventDelegate.Add (Button1.onClick, onTap1);
		
		EventDelegate.Add (Button2.onClick, onTap2);
		
		this.gameObject.SetActive (true);
	}
	
	public void CloseDialog ()
	{
		TweenScale tween = GetComponent<TweenScale> ();
		
		TaskChainService tcs = ServiceUtil.Service<TaskChainService> ();
		
		Dictionary<Action, float> taskQueue = tcs.TaskQueue ();

        // TaskChainService runs entries in enumeration order and waits each value in seconds after
        // its action, so the reverse tween gets tween.duration to play before the destroy entry
        // runs.
        taskQueue.Add(
            () =>
        {
            TweenScale.Begin(gameObject, tween.duration, tween.from);
        }
            , tween.duration);

        taskQueue.Add(
            () =>
        {
            Destroy(gameObject);
        }
            , 0);

        tcs.doTaskChain(taskQueue);
	}
	
	void onTap1 ()
	{
		mTappedAction1 ();
	}
	
	void onTap2 ()
	{
		mTappedAction2 ();
	}
}
