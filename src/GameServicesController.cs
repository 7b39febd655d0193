/*
 * Wraps UM_GameServiceManager for player sign-in, leaderboard and achievement screens, score
 * submission and achievement unlocks. Instance finds or creates one component that persists across
 * scene loads. Each event handler is removed before it is added, so repeated calls leave exactly
 * one subscription of each.
 */
using UnityEngine;

using SA.Common.Pattern;


public class GameServicesController : MonoBehaviour {

	private static GameServicesController _instance;

	bool isInit;

	string leaderBoardId = "NormalLBGet5";

	string ACHIEVEMENT_0_ID = "25_Points";
    string ACHIEVEMENT_1_ID = "50_Points";
    string ACHIEVEMENT_2_ID = "100_Points";
    string ACHIEVEMENT_3_ID = "200_Points";
    string ACHIEVEMENT_4_ID = "400_Points";

	/// <summary>
	/// The first call searches the scene and creates a new GameObject if no instance is found;
	/// DontDestroyOnLoad keeps it across scene loads, and later calls return the cached one.
	/// </summary>
	public static GameServicesController Instance()
    {
        if (_instance == null)
        {
            _instance = FindObjectOfType<GameServicesController>();
            if (_instance == null)
            {
                _instance = new GameObject("GameServicesController").AddComponent<GameServicesController>();
 
            }
             
            DontDestroyOnLoad(_instance.gameObject);
            if (!_instance.isInit)
                _instance.isInit = true;
        }
        return _instance;
    }

	public void Connect()
	{
		UM_GameServiceManager.Instance.Connect();
		
		UM_GameServiceManager.OnPlayerConnected -= OnPlayerConnected;
		UM_GameServiceManager.OnPlayerConnected += OnPlayerConnected;
		UM_GameServiceManager.OnPlayerDisconnected -= OnPlayerDisconnected;
		UM_GameServiceManager.OnPlayerDisconnected += OnPlayerDisconnected;

		// A player who is already connected may not raise OnPlayerConnected again, so the handler
		// is called directly.
		if(UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED) {
			OnPlayerConnected();
		}
	}

	private void OnPlayerConnected() {
		Debug.Log("Connected");
	}	

	private void OnPlayerDisconnected() {
		Debug.Log("Disconnected");
	}


	/// <summary>
	/// Connects and leaves a one-shot callback that opens the leaderboard screen once a player is
	/// connected.
	/// </summary>
	void ConnectThenShowLeaderboardUI() {
		UM_GameServiceManager.Instance.Connect();
		UM_GameServiceManager.OnPlayerConnected -= CallbackShowLeaderboardUI;
		UM_GameServiceManager.OnPlayerConnected += CallbackShowLeaderboardUI;
	}

	void CallbackShowLeaderboardUI() {
		Debug.Log("CallbackShowLeaderboardUI");
		// The callback unsubscribes itself, so a later reconnection doesn't reopen the leaderboard
		// screen.
		UM_GameServiceManager.OnPlayerConnected -= CallbackShowLeaderboardUI;
		UM_GameServiceManager.Instance.ShowLeaderBoardsUI();
	}  

	public void ShowLeaderboards() {
		// Shows the screen at once when connected; otherwise it connects first and the callback
		// shows it.
		if(UM_GameServiceManager.Instance.IsConnected) {
			UM_GameServiceManager.Instance.ShowLeaderBoardsUI();	
		} else {
			ConnectThenShowLeaderboardUI();
		}
	}

	public void ShowLeaderboardsWithID(string _leaderBoardId) {
		UM_GameServiceManager.Instance.ShowLeaderBoardUI(_leaderBoardId);
	}

	public void SubmitScoreToLeaderboard(string _leaderBoardId, int _hiScore) {
		UM_GameServiceManager.ActionScoreSubmitted -= HandleActionScoreSubmitted;
		UM_GameServiceManager.ActionScoreSubmitted += HandleActionScoreSubmitted;
		UM_GameServiceManager.Instance.SubmitScore(_leaderBoardId, _hiScore);
	}

	/// <summary>
	/// Logs the player's all-time global score on success, or the error code and description on
	/// failure.
	/// </summary>
	void HandleActionScoreSubmitted (UM_LeaderboardResult res) {
		if(res.IsSucceeded) {
			
			UM_Score current = res.Leaderboard.GetCurrentPlayerScore(UM_TimeSpan.ALL_TIME, UM_CollectionType.GLOBAL);
			
			Debug.Log("Score submitted, new player high score: " + current.LongScore);
		} else {
			Debug.Log("Score submission failed: " + res.Error.Code + " / " + res.Error.Description);
		}
	}

	public void ShowAchievementsUI() {
		UM_GameServiceManager.Instance.ShowAchievementsUI();
	}

	public void UnlockAchievementWithID(string achievementID) {
		UM_GameServiceManager.Instance.UnlockAchievement(achievementID);
	}

	public void IncrementAchievementAchievementWithIdAndPercent(string achievementID, float percent) {
		UM_GameServiceManager.Instance.IncrementAchievement(achievementID, percent);
	}

	/// <summary>
	/// Same as the other overload, but submits to the leaderBoardId field.
	/// </summary>
	public void SubmitScoreToLeaderboard(int _hiScore) {
		UM_GameServiceManager.ActionScoreSubmitted -= HandleActionScoreSubmitted;
		UM_GameServiceManager.ActionScoreSubmitted += HandleActionScoreSubmitted;
		UM_GameServiceManager.Instance.SubmitScore(leaderBoardId, _hiScore);
	}


	#region Achievements Unlock
    /// <summary>
    /// Each of these five methods unlocks the achievement whose id is in the matching field above.
    /// </summary>
    public void UnlockAchievement0()
    {
		UM_GameServiceManager.Instance.UnlockAchievement(ACHIEVEMENT_0_ID);
    }

    public void UnlockAchievement1()
    {
        UM_GameServiceManager.Instance.UnlockAchievement(ACHIEVEMENT_1_ID);
    }

    public void UnlockAchievement2()
    {
        UM_GameServiceManager.Instance.UnlockAchievement(ACHIEVEMENT_2_ID);
    }

    public void UnlockAchievement3()
    {
        UM_GameServiceManager.Instance.UnlockAchievement(ACHIEVEMENT_3_ID);
    }

    public void UnlockAchievement4()
    {
        UM_GameServiceManager.Instance.UnlockAchievement(ACHIEVEMENT_4_ID);
    }

    #endregion
}
