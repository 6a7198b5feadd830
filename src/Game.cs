using UnityEngine;

/// <summary>
/// The running game: holds the save data and reports to the social platform.
/// </summary>
public class Game
{
	#region 各プロパティ
	public static Game Instance { get; private set; }

	public SaveData SaveData { get; private set; }

	public bool IsLoaded { get { return SaveData.IsLoaded; } }

	/// <summary>
	/// Whether the first-time help has been shown; kept in the preferences across starts.
	/// </summary>
	public static bool FinishedTutorial
	{
		get { return PrefUtil.GetString("finishedTutorial") == "1"; }
		set { PrefUtil.SetValue("finishedTutorial", value ? "1" : "0"); }
	}
	#endregion

	#region 各メソッド
	/// <summary>
	/// Creates the game and starts loading its save data; IsLoaded turns true when that is done.
	/// </summary>
	public static Game Create()
	{
		Instance = new Game();
		Instance.SaveData = new SaveData();
		Instance.SaveData.Load();
		return Instance;
	}

	/// <summary>
	/// Records a play; true when it is a new high score.
	/// </summary>
	public bool TryRefreshScore(int stage, int score, bool completed, int handCount, int[] history)
	{
		return SaveData.TryRefreshSaveData(stage, score, completed, handCount, history);
	}

	/// <summary>
	/// Reports the total score to the leaderboard.
	/// </summary>
	public void UpdateGameSocial()
	{
		GameSocial.instance.ReportScore(SaveData.TotalScore());
	}
	#endregion
}
