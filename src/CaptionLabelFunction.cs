/*
 * Reveals a string on a UILabel one character at a time. Initialize stores the text, the interval
 * and three callbacks, Update adds one character each time the interval elapses, and showAll jumps
 * to the full text. The start callback fires when one character is shown and the update callback
 * fires after every reveal. Completion clears the stored text, which stops Update.
 */
using System;
using UnityEngine;

[RequireComponent (typeof(UILabel))]
public class CaptionLabelFunction : MonoBehaviour
{
	private UILabel mLabel;
	private string mText;
	/// <summary>
	/// 间隔时间
	/// </summary>
	private float mInterval;	
	private Action mStartBlock;
	private Action<string> mUpdateBlock;
	private Action mCompleteBlock;

	private int mSubStringLength;
	private float mTmpTime;
	
	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!string.IsNullOrEmpty(mText)) {

			mTmpTime += Time.deltaTime;
			if (mTmpTime >= mInterval) {
				updateInterval();
				mTmpTime = 0;
			}
			
		}
	}

	public void Initialize (string text, Action startBlock, Action<string> updateBlock, Action completeBlock, float interval = 0.1f)
	{
		if (mLabel == null) {
			mLabel = GetComponent<UILabel> ();
		}

		mText = text;
		mInterval = interval;
		mStartBlock = startBlock;
		mUpdateBlock = updateBlock;
		mCompleteBlock = completeBlock;

		mSubStringLength = 0;
		mTmpTime = 0;

	}
	
	private void updateInterval ()
	{
		mSubStringLength += 1;
		updateLabel ();
	}

	public void showAll ()
	{
		if (!string.IsNullOrEmpty (mText)) {
			mSubStringLength = mText.Length;
			updateLabel ();
		}
	}

	void updateLabel ()
	{  
		// Clamps the length so Substring(0, n) stays within the text.
		if (mSubStringLength >= mText.Length) {
			mSubStringLength = mText.Length;
		}
		if (mSubStringLength <= mText.Length) {
			mLabel.text = mText.Substring (0, mSubStringLength);
//			区间start
			if (mSubStringLength == 1) {
				mStartBlock ();
			}
//			区间update
			mUpdateBlock (mLabel.text);
//			区间complete
			if (mSubStringLength + 1 > mText.Length) {
				complete ();
			}
	
		}
	}

	void complete ()
	{
		if (mCompleteBlock != null) {
			mCompleteBlock ();
			mCompleteBlock = null;
		}
		mText = null;
	}

//	是否还在打印文字
	public bool IsCaptioning ()
	{
		bool captioning = false;

		// After completion mText is null, so this is false; after Initialize with text it is true
		// even before the first character shows.
		if (!string.IsNullOrEmpty (mText) && mSubStringLength <= mText.Length) {
			captioning = true;
		}

		return captioning;
	}
}
