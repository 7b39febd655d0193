/*
 * Awake reads the settings and high score from PlayerPrefs, defaulting to sound, music and auto
 * level-up on, start level 1 and high score 0. Changes stay in memory until SaveData writes all
 * five keys and saves. Start asks the game services to connect.
 */
using UnityEngine;

/// <summary>
/// Holds the setting and the high score, kept in PlayerPrefs by SaveData and read back on Awake.
/// </summary>
public class ServicesManager : Singleton<ServicesManager>
{
	Setting setting = new Setting();
	int highScore;

	void Awake()
	{
		setting.isSound = PlayerPrefs.GetInt("isSound", 1) == 1;
		setting.isMusic = PlayerPrefs.GetInt("isMusic", 1) == 1;
		setting.isAutoLevelUp = PlayerPrefs.GetInt("isAutoLevelUp", 1) == 1;
		setting.levelStart = PlayerPrefs.GetInt("levelStart", 1);
		highScore = PlayerPrefs.GetInt("highScore", 0);
	}

	void Start()
	{
		GameServicesController.Instance().Connect();
	}

	public Setting GetSetting()
	{
		return setting;
	}

	public void SetSetting(Setting setting)
	{
		// Stores the reference passed in, so later changes to that object show through GetSetting.
		this.setting = setting;
	}

	public int GetHighScore()
	{
		return highScore;
	}

	public void UpdateHighScore(int score)
	{
		// A lower or equal score leaves the high score as it is.
		if (score > highScore)
		{
			highScore = score;
		}
	}

	public void SaveData()
	{
		PlayerPrefs.SetInt("isSound", setting.isSound ? 1 : 0);
		PlayerPrefs.SetInt("isMusic", setting.isMusic ? 1 : 0);
		PlayerPrefs.SetInt("isAutoLevelUp", setting.isAutoLevelUp ? 1 : 0);
		PlayerPrefs.SetInt("levelStart", setting.levelStart);
		PlayerPrefs.SetInt("highScore", highScore);
		PlayerPrefs.Save();
	}

	public void RestorePurchase()
	{
		UM_InAppPurchaseManager.RestorePurchases(products =>
			Debug.Log(products.Length == 0 ? "Nothing to restore" : "Restored: " + string.Join(", ", products)));
	}
}
