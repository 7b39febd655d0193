/*
 * Turns arrow keys and on-screen button calls into GameManager moves, limiting each action by its
 * own last-use timestamp so held input repeats at fixed intervals. The Fast variants share those
 * timestamps but use shorter intervals. On mobile the object is deactivated in Start, so Update
 * stops polling keys, while the public button methods can still be called.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputManager : Singleton<InputManager>
{
    public float leftRightDelayTime = 0.12f;
    public float leftRightDelayTimeFast = 0.08f; // when button holding
    public float moveDownDelayTime = 0.02f;
    public float moveDownDelayTimeFast = 0.01f; // when button holding
    public float rotateDelayTime = 0.2f;
    float lastMoveDown = 0;
    float lastMoveLeft = 0;
    float lastMoveRight = 0;
    float lastRotate = 0;


    ButtonHoldDown[] buttonsHoldDown;
    bool isPlaySlide = false;

    void Start()
    {
        // FindObjectsOfTypeAll also returns inactive objects, so buttons on hidden panels are
        // cancelled too.
        buttonsHoldDown = Resources.FindObjectsOfTypeAll<ButtonHoldDown>();
        if (Application.isMobilePlatform)
        {
            gameObject.SetActive(false);
        }
    }

    public void CancelAllHoldDown()
    {
        // Null until Start has run.
        if (buttonsHoldDown == null)
        {
            return;
        }

        for (int i = 0; i < buttonsHoldDown.Length; i++)
        {
            buttonsHoldDown[i].CancelHold();
        }
    }

    void Update()
	{
        // Each branch returns, so only one key acts per frame, in the order rotate, left, right,
        // down.
        if (Input.GetKey(KeyCode.UpArrow))
        {
            ButtonRotate();
            return;
        }

        if (Input.GetKey(KeyCode.LeftArrow))
        {
            ButtonLeft();
            return;
        }
        
        if (Input.GetKey(KeyCode.RightArrow))
        {
            ButtonRight();
            return;
        }

        if (Input.GetKey(KeyCode.DownArrow))
        {
            ButtonDown();
            return;
        }
	}

	public void ButtonRotate()
	{
		// With rotateDelayTime 0.2, holding Up rotates at most once every 0.2 seconds.
		if (Time.time - lastRotate >= rotateDelayTime)
        {
			lastRotate = Time.time;
            GameManager.Instance.RotateCurrentShape();
        }
	}

	public void ButtonLeft()
    {
        if (Time.time - lastMoveLeft >= leftRightDelayTime)
        {
			lastMoveLeft = Time.time;
            GameManager.Instance.MoveLeft();
        }
    }

    public void ButtonLeftFast()
    {
        if (Time.time - lastMoveLeft >= leftRightDelayTimeFast)
        {
            lastMoveLeft = Time.time;
            GameManager.Instance.MoveLeft();
        }
    }

    public void ButtonRight()
    {
        if (Time.time - lastMoveRight >= leftRightDelayTime)
        {
			lastMoveRight = Time.time;
            GameManager.Instance.MoveRight();
        }
    }

    public void ButtonRightFast()
    {
        if (Time.time - lastMoveRight >= leftRightDelayTimeFast)
        {
            lastMoveRight = Time.time;
            GameManager.Instance.MoveRight();
        }
    }

    public void ButtonDown()
    {
		// With a 0.02 delay, presses less than 0.08 seconds apart count as one slide, which plays
		// the slide sound once; a longer gap plays the drop sound and clears the flag.
		var deltaTime = Time.time - lastMoveDown;
        if (deltaTime >= moveDownDelayTime)
        {
			lastMoveDown = Time.time;
            bool isDown = GameManager.Instance.MoveDown();
            if (isDown)
            {
                if (deltaTime < 4 * moveDownDelayTime)
                {
                    if (!isPlaySlide)
                    {
                        Singleton<SoundManager>.Instance.PlayMoveSlide();
                        isPlaySlide = true;   
                    }
                }
                else
                {
                    isPlaySlide = false;
                    Singleton<SoundManager>.Instance.PlayDropDown();
                }
            }
        }
    }

    public void ButtonDownFast()
    {
		// Same as ButtonDown with the fast delay: 0.01 gives a 0.04-second slide threshold.
		var deltaTime = Time.time - lastMoveDown;
        if (deltaTime >= moveDownDelayTimeFast)
        {
			lastMoveDown = Time.time;
            bool isDown = GameManager.Instance.MoveDown();
            if (isDown)
            {
                if (deltaTime < 4 * moveDownDelayTimeFast)
                {
                    if (!isPlaySlide)
                    {
                        Singleton<SoundManager>.Instance.PlayMoveSlide();
                        isPlaySlide = true;   
                    }
                }
                else
                {
                    isPlaySlide = false;
                    Singleton<SoundManager>.Instance.PlayDropDown();
                }
            }
        }
    }
}
