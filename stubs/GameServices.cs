// Stand-in for the mobile game-service and store plug-in: no service is reached. Connecting always
// succeeds, the best score of each leaderboard and the achievements are kept in memory, the UIs
// are only logged, and the store has nothing bought.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SA.Common.Pattern
{
	public class Singleton<T> where T : new()
	{
		public static T Instance { get; } = new T();
	}
}

public enum UM_ConnectionState { DISCONNECTED, CONNECTED }

public enum UM_TimeSpan { ALL_TIME }

public enum UM_CollectionType { GLOBAL }

public class UM_GameServiceManager : SA.Common.Pattern.Singleton<UM_GameServiceManager>
{
	public static event Action OnPlayerConnected;
	public static event Action OnPlayerDisconnected;
	public static event Action<UM_LeaderboardResult> ActionScoreSubmitted;

	Dictionary<string, long> scores = new Dictionary<string, long>();
	Dictionary<string, float> achievements = new Dictionary<string, float>();

	public UM_ConnectionState ConnectionSate { get; private set; }
	public bool IsConnected => ConnectionSate == UM_ConnectionState.CONNECTED;

	public void Connect()
	{
		ConnectionSate = UM_ConnectionState.CONNECTED;
		OnPlayerConnected?.Invoke();
	}

	public void ShowLeaderBoardsUI() => Debug.Log("Leaderboards: " + string.Join(", ", scores.Select(s => s.Key + " " + s.Value)));

	public void ShowLeaderBoardUI(string leaderboardId) => Debug.Log("Leaderboard " + leaderboardId + ": " + scores.GetValueOrDefault(leaderboardId));

	public void ShowAchievementsUI() => Debug.Log("Achievements: " + string.Join(", ", achievements.Select(a => a.Key + " " + a.Value + "%")));

	public void SubmitScore(string leaderboardId, long score)
	{
		var result = new UM_LeaderboardResult();
		if (IsConnected)
		{
			scores[leaderboardId] = Math.Max(scores.GetValueOrDefault(leaderboardId), score);
			result.Leaderboard = new UM_Leaderboard { score = scores[leaderboardId] };
		}
		else
		{
			result.Error = new UM_Error { Code = 1, Description = "not connected" };
		}
		ActionScoreSubmitted?.Invoke(result);
	}

	public void UnlockAchievement(string achievementId) => IncrementAchievement(achievementId, 100);

	public void IncrementAchievement(string achievementId, float percent)
	{
		achievements[achievementId] = Math.Min(100, achievements.GetValueOrDefault(achievementId) + percent);
		Debug.Log("Achievement " + achievementId + ": " + achievements[achievementId] + "%");
	}
}

public class UM_LeaderboardResult
{
	public UM_Leaderboard Leaderboard;
	public UM_Error Error;

	public bool IsSucceeded => Error == null;
}

public class UM_Leaderboard
{
	internal long score;

	public UM_Score GetCurrentPlayerScore(UM_TimeSpan timeSpan, UM_CollectionType collection) => new UM_Score { LongScore = score };
}

public class UM_Score
{
	public long LongScore;
}

public class UM_Error
{
	public int Code;
	public string Description;
}

public static class UM_InAppPurchaseManager
{
	public static void RestorePurchases(Action<string[]> onRestored) => onRestored(new string[0]);
}
