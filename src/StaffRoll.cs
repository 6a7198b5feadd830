/*
 * Credits-roll handlers: before the roll the count label is hidden and the music fades, and when
 * the roll ends control switches to the splash controller.
 */
using System;
using UnityEngine;
using GameKit;

/**
 スタッフロール用コントローラー
 */
public class StaffRoll : MonoBehaviour {
	[SerializeField]
	ScoreLabelController bookNumber;

	static Action<bool> fx;
	/**
	 スタッフロールを開始前に取得数を隠して音楽フェードアウト	
	 */
	public void OnStartFadeIn() {
		bookNumber.Enable (false);
		MusicManager.FadeOut ();
	}
	/**
	 スタッフロール終了時に初期画面に戻る
	 */
	public void OnFinishedAnimation() {
		ServiceUtil.Service<LocateService>().switchController("SplashController", null, (bool completed)=>{});
	}

}
