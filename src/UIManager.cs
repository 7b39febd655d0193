/*
 * Shows at most one of the home, pause and game-over panels, or none during play, while the
 * setting panel opens and closes on its own without changing them. Play, Pause, Resume, Home and
 * OpenSetting play the click sound before acting. GameOver fills in the score texts, shows its
 * panel and reports the score to the game services.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the home, pause and game-over panels and the setting panel over them, and handles their
/// buttons.
/// </summary>
public class UIManager : Singleton<UIManager>
{
	public GameObject panelHome;
	public GameObject panelPause;
	public GameObject panelGameOver;
	public GameObject panelSetting;

	public Text textGameOverScore;
	public Text textGameOverBest;

	void Start()
	{
		GameManager.Instance.SetStateHome();
		ShowPanel(panelHome);
	}

	public void Play()
	{
		Singleton<SoundManager>.Instance.PlayButtonClick();
		ShowPanel(null);
		GameManager.Instance.StartNewGame();
	}

	public void Pause()
	{
		Singleton<SoundManager>.Instance.PlayButtonClick();
		GameManager.Instance.PauseGame();
		ShowPanel(panelPause);
	}

	public void Resume()
	{
		Singleton<SoundManager>.Instance.PlayButtonClick();
		ShowPanel(null);
		GameManager.Instance.ResumeGame();
	}

	public void Home()
	{
		Singleton<SoundManager>.Instance.PlayButtonClick();
		// Reuses Start, so going home puts the game manager back in its home state and shows the
		// home panel just as at start-up.
		Start();
	}

	public void OpenSetting()
	{
		Singleton<SoundManager>.Instance.PlayButtonClick();
		// The backup is taken before the panel becomes visible.
		Singleton<SettingManager>.Instance.BackUpSettingOnShow();
		panelSetting.SetActive(true);
	}

	public void CloseSetting()
	{
		panelSetting.SetActive(false);
	}

	public void GameOver(int score, int best)
	{
		textGameOverScore.text = score.ToString();
		textGameOverBest.text = best.ToString();
		ShowPanel(panelGameOver);

		var services = GameServicesController.Instance();
		// Each threshold reached unlocks its achievement, so a score of 120 unlocks the first
		// three.
		services.SubmitScoreToLeaderboard(score);
		// Each achievement is worth twice the points of the one before, from 25 to 400.
		if (score >= 25)
		{
			services.UnlockAchievement0();
		}
		if (score >= 50)
		{
			services.UnlockAchievement1();
		}
		if (score >= 100)
		{
			services.UnlockAchievement2();
		}
		if (score >= 200)
		{
			services.UnlockAchievement3();
		}
		if (score >= 400)
		{
			services.UnlockAchievement4();
		}
	}

	void ShowPanel(GameObject panel)
	{
		// A null panel hides all three; panelSetting is not touched here, so an open setting panel
		// stays open.
		panelHome.SetActive(panel == panelHome);
		panelPause.SetActive(panel == panelPause);
		panelGameOver.SetActive(panel == panelGameOver);
	}
}
