/*
 * Plays effect clips on one AudioSource and keeps music on another, each muted from the settings.
 * Every public Play method passes one inspector-assigned clip to PlaySound, which skips clips left
 * unassigned.
 */
using UnityEngine;

public class SoundManager : Singleton<SoundManager>
{
    [System.Serializable]
    public class AudioClips
    {
        public AudioClip musicBg;
        public AudioClip buttonClick;
        public AudioClip buttonControl;
        public AudioClip moveSlide;
        public AudioClip rotate;
        public AudioClip dropDown;
        public AudioClip touchGround;
        public AudioClip newShape;
        public AudioClip clearRow;
        public AudioClip gameOver;
        public AudioClip highScore;
    }

    /// <summary>
    /// Separate sources let the sound and music settings mute independently.
    /// </summary>
    public AudioSource soundAudio;
    public AudioSource musicAudio;

    [SerializeField]
    AudioClips clips;

    void Start()
    {
    }

    public void SetMuteSound(bool isMute)
    {
        soundAudio.mute = isMute;
    }

    public void SetMuteMusic(bool isMute)
    {
        musicAudio.mute = isMute;
    }

    void PlaySound(AudioClip clip)
    {
        if (clip != null)
        {
            // PlayOneShot lets clips overlap instead of stopping the one already playing.
            soundAudio.PlayOneShot(clip);
        }
    }

    public void PlayButtonClick()
    {
        PlaySound(clips.buttonClick);
    }

    public void PlayTouchGround()
    {
        PlaySound(clips.touchGround);
    }

    public void PlayNewShape()
    {
        PlaySound(clips.newShape);
    }

    public void PlayClearRow()
    {
        PlaySound(clips.clearRow);
    }

    public void PlayGameOver()
    {
        PlaySound(clips.gameOver);
    }

    public void PlayHighScore()
    {
        PlaySound(clips.highScore);
    }

    public void PlayGameButton()
    {
        PlaySound(clips.buttonControl);
    }

    public void PlayMoveSlide()
    {
        PlaySound(clips.moveSlide);
    }

    public void PlayRotate()
    {
        PlaySound(clips.rotate);
    }
    public void PlayDropDown()
    {
        PlaySound(clips.dropDown);

    }
}
