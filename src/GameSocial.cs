using System;
using UnityEngine;

/// <summary>
/// Sign-in, achievements and the leaderboard on the platform's social service.
/// </summary>
public class GameSocial
{
	private const string LeaderboardId = "totalScore";

	private static GameSocial mInstance;

	public static GameSocial instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new GameSocial();
			}
			return mInstance;
		}
	}

	/// <summary>
	/// Signs in; callback (may be null) gets whether it succeeded.
	/// </summary>
	public void Init(Action<bool> callback)
	{
		Social.localUser.Authenticate(success =>
		{
			if (callback != null)
			{
				callback(success);
			}
		});
	}

	public void ShowAchievement()
	{
		Social.ShowAchievementsUI();
	}

	public void ShowLeaderBoard()
	{
		Social.ShowLeaderboardUI();
	}

	/// <summary>
	/// Reports the score to the leaderboard; the platform refuses it while nobody is signed in.
	/// </summary>
	public void ReportScore(long score)
	{
		Social.ReportScore(score, LeaderboardId, success => { });
	}
}
