/// <summary>
/// The player's settings. A new Setting holds the defaults.
/// </summary>
[System.Serializable]
public class Setting
{
	public bool isSound = true;
	public bool isMusic = true;
	public bool isAutoLevelUp = true;
	public int levelStart = 1;

	public void Clone(Setting other)
	{
		isSound = other.isSound;
		isMusic = other.isMusic;
		isAutoLevelUp = other.isAutoLevelUp;
		levelStart = other.levelStart;
	}
}
