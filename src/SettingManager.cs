/*
 * Binds the settings panel to the Setting object held by ServicesManager: each handler reads the
 * setting, changes one field, writes it back, and updates that field's on/off objects and, for
 * sound and music, the SoundManager mute. BackUpSettingOnShow copies the setting when the panel
 * opens, so Cancel can restore it; Ok keeps the changes already written. SyncData redraws the
 * whole panel from the stored setting.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingManager : Singleton<SettingManager>
{
    /// <summary>
    /// Each On/Off pair is toggled together, so exactly one object of each pair is active.
    /// </summary>
    [System.Serializable]
    public class InspectorItems
    {
        public GameObject SoundOffObj;
        public GameObject SoundOnObj;

        public GameObject MusicOffObj;
        public GameObject MusicOnObj;

        public GameObject AutoLevelOffObj;
        public GameObject AutoLevelOnObj;

        public Dropdown LevelStartDropDown;
    }

    [SerializeField]
    InspectorItems items;

    /// <summary>
    /// Null until BackUpSettingOnShow runs; Cancel writes it back, so the panel must be opened
    /// through that method first.
    /// </summary>
    Setting backUpSetting;

    void Start()
    {   
        SyncData();
    }

    public void SyncData()
    {
        var setting = Singleton<ServicesManager>.Instance.GetSetting();
        SyncSound(setting);
        SyncMusic(setting);
        SyncAutoLevelUp(setting);
        // The dropdown index is zero-based and levelStart is one-based: level 1 maps to index 0.
        items.LevelStartDropDown.value = setting.levelStart - 1;
    }

    public void BackUpSettingOnShow()
    {
        var setting = Singleton<ServicesManager>.Instance.GetSetting();
        backUpSetting = new Setting();
        backUpSetting.Clone(setting);
    }

    /// <summary>
    /// Sets isSound to true; SoundClickOn sets it to false. The music and auto-level handlers below
    /// follow the same pattern.
    /// </summary>
    public void SoundClickOff()
    {
        Singleton<SoundManager>.Instance.PlayButtonClick();

        var setting = Singleton<ServicesManager>.Instance.GetSetting();
        setting.isSound = true;
        Singleton<ServicesManager>.Instance.SetSetting(setting);

        SyncSound(setting);
    }

    public void SoundClickOn()
    {
        Singleton<SoundManager>.Instance.PlayButtonClick();

        var setting = Singleton<ServicesManager>.Instance.GetSetting();
        setting.isSound = false;
        Singleton<ServicesManager>.Instance.SetSetting(setting);

        SyncSound(setting);
    }

    public void MusicClickOff()
    {
        Singleton<SoundManager>.Instance.PlayButtonClick();

        var setting = Singleton<ServicesManager>.Instance.GetSetting();
        setting.isMusic = true;
        Singleton<ServicesManager>.Instance.SetSetting(setting);

        SyncMusic(setting);
    }

    public void MusicClickOn()
    {
        Singleton<SoundManager>.Instance.PlayButtonClick();

        var setting = Singleton<ServicesManager>.Instance.GetSetting();
        setting.isMusic = false;
        Singleton<ServicesManager>.Instance.SetSetting(setting);

        SyncMusic(setting);
    }

    public void AutoLevelClickOff()
    {
        Singleton<SoundManager>.Instance.PlayButtonClick();

        var setting = Singleton<ServicesManager>.Instance.GetSetting();
        setting.isAutoLevelUp = true;
        Singleton<ServicesManager>.Instance.SetSetting(setting);

        SyncAutoLevelUp(setting);
    }

    public void AutoLevelClickOn()
    {
        Singleton<SoundManager>.Instance.PlayButtonClick();

        var setting = Singleton<ServicesManager>.Instance.GetSetting();
        setting.isAutoLevelUp = false;
        Singleton<ServicesManager>.Instance.SetSetting(setting);

        SyncAutoLevelUp(setting);
    }

    /// <summary>
    /// Index 2 stores levelStart 3; GameManager reads it at the next StartNewGame.
    /// </summary>
    public void LevelStartDropDownChange(int index)
    {
        Singleton<SoundManager>.Instance.PlayButtonClick();

        var setting = Singleton<ServicesManager>.Instance.GetSetting();
        setting.levelStart = index + 1;
        Singleton<ServicesManager>.Instance.SetSetting(setting);
    }

    public void RestorePurchase()
    {
        Singleton<SoundManager>.Instance.PlayButtonClick();

        Singleton<ServicesManager>.Instance.RestorePurchase();
    }

    public void Default()
	{
        Singleton<SoundManager>.Instance.PlayButtonClick();

        // Stores a fresh Setting, and SyncData then refreshes the panel and the mutes from it.
        var setting = new Setting();
        Singleton<ServicesManager>.Instance.SetSetting(setting);
        SyncData();
	}

    public void Ok()
    {
        Singleton<SoundManager>.Instance.PlayButtonClick();

        Singleton<UIManager>.Instance.CloseSetting();
    }

    public void Cancel()
    {
        Singleton<SoundManager>.Instance.PlayButtonClick();
        
        // Restores the copy taken when the panel opened, undoing every change written since.
        Singleton<ServicesManager>.Instance.SetSetting(backUpSetting);
        SyncData();
        Singleton<UIManager>.Instance.CloseSetting();
    }

    void SyncSound(Setting setting)
    {
        if (setting.isSound)
        {
            items.SoundOnObj.SetActive(true);
            items.SoundOffObj.SetActive(false);

        }
        else
        {
            items.SoundOnObj.SetActive(false);
            items.SoundOffObj.SetActive(true);
        } 

        // The mute flag is the inverse of the setting: isSound true unmutes.
        Singleton<SoundManager>.Instance.SetMuteSound(!setting.isSound);
    }

    void SyncMusic(Setting setting)
    {
        if (setting.isMusic)
        {
            items.MusicOnObj.SetActive(true);
            items.MusicOffObj.SetActive(false);

        }
        else
        {
            items.MusicOnObj.SetActive(false);
            items.MusicOffObj.SetActive(true);
        }

        Singleton<SoundManager>.Instance.SetMuteMusic(!setting.isMusic);
    }

    /// <summary>
    /// Changes only the panel objects; GameManager reads isAutoLevelUp at the start of each game.
    /// </summary>
    void SyncAutoLevelUp(Setting setting)
    {
        if (setting.isAutoLevelUp)
        {
            items.AutoLevelOnObj.SetActive(true);
            items.AutoLevelOffObj.SetActive(false);

        }
        else
        {
            items.AutoLevelOnObj.SetActive(false);
            items.AutoLevelOffObj.SetActive(true);
        }
    }
}
