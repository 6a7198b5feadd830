using System.Collections.Generic;
using UnityEngine;
using GameKit;

/// <summary>
/// Keeps per-stage records keyed by stage number; nothing counts as loaded until Load has finished.
/// </summary>
public class SaveData
{
	#region 各プロパティ
	public int UnlockedStage { get; set; }												// 解放されているステージ番号

	public bool IsLoaded { get; private set; }
	#endregion

	#region 各フィールド
	private Dictionary<int, int> mHighScores = new Dictionary<int, int>();				// 各ステージのハイスコア
	private Dictionary<int, int> mHandCounts = new Dictionary<int, int>();				// 各ステージの手数

	private Dictionary<int, int[]> mHistories = new Dictionary<int, int[]>();			// 各ステージの履歴データ
	#endregion

	#region 各メソッド

	/// <summary>
	/// コンストラクタ。初期状態はこちら
	/// </summary>
	public SaveData()
	{
		UnlockedStage = 26;
		
		
		IsLoaded = false;
	}

	/// <summary>
	/// 指定したステージのハイスコアを取得する。
	/// </summary>
	/// <param name="stage"></param>
	/// <returns></returns>
	public int HighScore(int stage)
	{
		int score = 0;
		// A stage with no record reads as 0.
		mHighScores.TryGetValue(stage, out score);
		return score;
	}

	/// <summary>
	/// 総合スコアを返す
	/// </summary>
	/// <returns></returns>
	public int TotalScore() {
		int score = 0;
		foreach(var highScore in mHighScores){
			score += highScore.Value;
		}
		return score;
	}

	/// <summary>
	/// 次回プレイする適切なステージを返す
	/// </summary>
	/// <returns></returns>
	public int SuggestedStage()
	{
		int stage = 0;
		foreach(var highscore in mHighScores){
			if(highscore.Value > 0){
				stage = Mathf.Max(stage,highscore.Key);
			}
		}
		// Example: if the highest stage with a positive score is 7, this returns 8; with no such
		// stage it returns 1; it never exceeds 54.
		return Mathf.Clamp(stage + 1,1,54);
	}

	/// <summary>
	/// 指定したステージの手数を取得する。
	/// </summary>
	/// <param name="stage"></param>
	/// <returns></returns>
	public int HandCount(int stage)
	{
		int count = 0;
		mHandCounts.TryGetValue(stage, out count);
		return count;
	}

	/// <summary>
	/// 指定したステージのハイスコアをとったときのログを取得する
	/// </summary>
	/// <param name="stage"></param>
	/// <returns></returns>
	public int[] History(int stage)
	{
		int[] history = null;
		// Null when the stage has no recorded history.
		mHistories.TryGetValue(stage, out history);
		return history;
	}
	

	/// <summary>
	/// セーブデータを更新する。ハイスコアをとったときならtrueを返す。
	/// </summary>
	/// <param name="stage"></param>
	/// <param name="score"></param>
	/// <returns></returns>
	public bool TryRefreshSaveData(int stage, int score, bool completed, int handCount, int[] history)
	{
		bool isNew = false;
		bool isHighScore = false;

		// まだハイスコアがないか、前のハイスコアより今回の方がスコアが高ければ
		if (HighScore(stage) < score || (HandCount(stage) > handCount ))
		{
			isHighScore = true;
			mHighScores[stage] = score;								// 今回のスコアをセーブデータに記録する
			mHandCounts[stage] = handCount;
			// The caller's array is stored by reference, so later changes to it alter the record.
			mHistories[stage] = history;							// スコアをとったときの履歴を記録する
		}

		// Only the next stage is unlocked, only after a completed play, and never beyond 54;
		// UnlockedStage never goes down here.
		if (completed && (UnlockedStage < stage + 1)					// 解放されていないステージを解放したか?
			&& (stage + 1 <= 54))										// 最大ステージを超えないか?
		{
			isNew = true;
			UnlockedStage = stage + 1;
		}

		// Saving is asynchronous and runs only when something changed; preferences are written
		// later, in FinishJSONSerialize.
		if(isNew || isHighScore)
		{
			Save();
		}
		// An unlock alone returns false even though it is saved.
		return isHighScore;
	}
	

	/// <summary>
	/// 中身を文字列に変換する
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	private Dictionary<int, string> GetHistoryStrings(Dictionary<int, int[]> value)
	{
		var ret = new Dictionary<int, string>();
		foreach (var item in value)
		{
			ret[item.Key] = GetHistoryString(item.Value);
		}
		return ret;
	}

	private string GetHistoryString(int[] value)
	{
		// Null and empty histories are both saved as an empty string.
		if (value == null || value.Length == 0) return string.Empty;

		var sb = new System.Text.StringBuilder();
		for (int i = 0; i < value.Length; i++)
		{
			// Every value is followed by an underscore, so {3,1} becomes "3_1_".
			sb.Append(value[i].ToString()).Append("_");
		}
		return sb.ToString();
	}

	/// <summary>
	/// stringをarrayに変換する
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	private int[] GetHistoryArray(string value)
	{
		if (value == null) return new int[0];

		// "3_1_" splits into "3", "1" and an empty last part, so there is one value fewer than parts.
		var strs = value.Split('_');
		var ret = new int[strs.Length - 1];
		for (int i = 0; i < ret.Length; i++)
		{
			ret[i] = int.Parse(strs[i]);
		}
		return ret;
	}

	/// <summary>
	/// セーブデータを保存する
	/// </summary>
	private void Save()
	{
		// セーブデータの内容をひとつのDictionaryに記録する
		var dict = new Dictionary<string, object>();
		dict.Add("scores", mHighScores);				// ハイスコア記録
		dict.Add("unlockedStage", UnlockedStage);		// 解放済み番号
		dict.Add("histories", GetHistoryStrings(mHistories));	// 履歴記録

		dict.Add("handCounts", mHandCounts);			// ハイスコアをとったときの手数
		
		// タイムスライスしつつJSON形式に変換する
		var service = ServiceUtil.Service<TimeSliceTaskService>();
		SerializeRequestJSON request = new SerializeRequestJSON(dict, FinishJSONSerialize);
		service.sendRequest(request);
	}

	/// <summary>
	/// セーブデータのJson変換が完了した時に実行される
	/// </summary>
	/// <param name="response"></param>
	private void FinishJSONSerialize(TimeSliceTaskResponse response)
	{
		var serializeResponse = (SerializeResponseJSON)response;
		string saveDataString = serializeResponse.json;
		PrefUtil.SetValue("saveData", saveDataString);
	}

	/// <summary>
	/// セーブデータを読み込む
	/// </summary>
	public void Load()
	{
		// With saved data, IsLoaded stays false until the deserialize callback runs; with none, it
		// is set true at once.
		IsLoaded = false;
		var saveDataString = PrefUtil.GetString("saveData");
		if (!string.IsNullOrEmpty(saveDataString))
		{
			var service = ServiceUtil.Service<TimeSliceTaskService>();
			DeSerializeRequestJSON request = new DeSerializeRequestJSON(saveDataString, FinishJSONDeSerialize);
			service.sendRequest(request);
		}
		else
		{
			IsLoaded = true;
		}
	}

	/// <summary>
	/// セーブデータの読み込みが完了したときに実行される
	/// </summary>
	/// <param name="response"></param>
	private void FinishJSONDeSerialize(TimeSliceTaskResponse response)
	{
		var deSerializeResponse = (DeSerializeResponseJSON)response;
		var dictionary = deSerializeResponse.dictionary;

		// セーブデータを取得する
		if (dictionary.ContainsKey("scores"))
		{
			var scores = (Dictionary<string, object>)dictionary["scores"];
			foreach (var item in scores)
			{
				// JSON numbers come back boxed as long and keys come back as strings, so unbox to
				// long before narrowing and parse each key.
				mHighScores[int.Parse(item.Key)] = (int)(long)item.Value;
			}
		}

		if (dictionary.ContainsKey("unlockedStage"))
		{
			UnlockedStage = (int)(long)dictionary["unlockedStage"];
		}

		if (dictionary.ContainsKey("histories"))
		{
			var histories = (Dictionary<string, object>)dictionary["histories"];
			foreach (var item in histories)
			{
				mHistories[int.Parse(item.Key)] = GetHistoryArray((string)item.Value);
			}
		}

		if (dictionary.ContainsKey("handCounts"))
		{
			var handCounts = (Dictionary<string, object>)dictionary["handCounts"];
			foreach (var item in handCounts)
			{
				mHandCounts[int.Parse(item.Key)] = (int)(long)item.Value;
			}
		}

		IsLoaded = true;
	}
	#endregion
}
