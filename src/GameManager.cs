/*
 * Runs one Tetris session: a TetrisMain instance holds the rules and grid, and this component
 * mirrors that state into Entitas entities (board cells, the falling shape, four drop-guide
 * columns, row-clear effects) and into the score and level text. StartNewGame loads the level from
 * saved settings, resets the score, spawns the shape entities and starts the IEGameTick coroutine,
 * which advances TetrisMain according to its state and scores each landed shape. Input code calls
 * the Move and Rotate methods, which redraw only when TetrisMain accepts the move. The state field
 * gates the loop: Pause idles it frame by frame, and Home or GameOver end it. Start must run
 * first, because it sets the pool and creates the board entity that every later method reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Entitas;
using Facebook.Unity;
using Tetris;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : Singleton<GameManager>
{
	public enum State
	{
		Home,
		Play,
		Pause,
		GameOver,
	}

	public GameObject prefabTile;
	public GameObject prefabTileShape;
	public GameObject prefabShape;
	public GameObject prefabRowFull;
	public GameObject prefabLightDown;

	public int rows = 20;
	public int cols = 10;

	public GameObject gridsRoot;

	public Image imageNextShape;

	public Text textHighScore;
	public Text textScore;
	public Text textLevel;

	public int gameLevel = 1;
	public bool isAutoLevelUp = true;

	/// <summary>
	/// Used as the pause after row clears and at game over, and as the lifetime passed to each
	/// row-full effect; fixedTickDelayTime2 is the grace wait before a grounded shape locks.
	/// </summary>
	public float fixedTickDelayTime = 0.5f;
	public float fixedTickDelayTime2 = 0.3f;
	/// <summary>
	/// Seconds between gravity steps, taken from main.GetDelayTime(gameLevel) at each new game and
	/// each level-up.
	/// </summary>
	float tickDelayTime = 0.5f;

	public TextNumberHelper textScoreAnim;
	public TextNumberHelper textHighScoreAnim;

	State state = State.Play;

	int curScore = 0;

	Pool pool;
	TetrisMain main;

	Entity eBoard;

	Entity curShape;

	Entity[] eLightDowns;

	Vector2 boardBoxSize;

	/// <summary>
	/// Frame time gathered in the Falling state; MoveDown resets it, so a manual drop restarts the
	/// gravity timer.
	/// </summary>
	float fallingDelayTime = 0;
	/// <summary>
	/// Rows cleared since the last level-up; CheckIncreaseGameLevel sets it back to 0 on each
	/// level-up.
	/// </summary>
	int rowsClearCount = 0;

	/// <summary>
	/// High score read at the start of the game, before UpdateScoreText can raise the stored one,
	/// so game over can tell whether this game beat it.
	/// </summary>
	int oldBestScore = 0;

	void Start()
	{
		Application.targetFrameRate = 60;

		Prime31.ZestKit.ZestKit.cacheColorTweens = true;
		Prime31.ZestKit.ZestKit.cacheColor32Tweens = true;
		Prime31.ZestKit.ZestKit.cacheFloatTweens = true;


		var systemController = gameObject.GetComponent<SystemController>();
		systemController.Init();

        pool = Pools.sharedInstance.core;

		Singleton<AssetManager>.Instance.Init();

		prefabTile.CreatePool();
		prefabTileShape.CreatePool();
		prefabShape.CreatePool();
		prefabRowFull.CreatePool();
        prefabLightDown.CreatePool();

        CreateBoardEntity();
	}

	public void StartNewGame()
	{
		// Stopping coroutines first keeps a single IEGameTick running, and DestroyEntity flags the
		// previous game's shape and guides.
		StopAllCoroutines();
		DestroyEntity();
		main = new TetrisMain(rows, cols);
		var setting = Singleton<ServicesManager>.Instance.GetSetting();
        gameLevel = setting.levelStart;
        isAutoLevelUp = setting.isAutoLevelUp;
		// Read before UpdateScoreText below, which writes curScore into the stored high score.
		oldBestScore = Singleton<ServicesManager>.Instance.GetHighScore();
		rowsClearCount = 0;
		curScore = 0;
		UpdateScoreText();
		textLevel.text = gameLevel.ToString();
		tickDelayTime = main.GetDelayTime(gameLevel);
		CreateShape();
		SetStatePlay();
		UpdateBoardEntities();
		StartCoroutine(IEGameTick());
	}

    void CreateBoardEntity()
    {
		var boardBounds = gridsRoot.GetComponent<BoxCollider2D>();
		float boardBoxWidth = boardBounds.size.x;
		float boardBoxHeight = boardBounds.size.y;

		// Board origin is the box's bottom-left corner: with a centre x of 0 and a width of 5,
		// boardX is -2.5.
		float boardX = gridsRoot.transform.position.x - (boardBoxWidth / 2);
		float boardY = gridsRoot.transform.position.y - (boardBoxHeight / 2);

		eBoard = pool.CreateEntity();
		eBoard.AddBoard(rows, cols, boardX, boardY, boardBoxWidth, boardBoxHeight, gridsRoot.transform);
		eBoard.AddPrefabChild(prefabTile);
	}

    void CreateShape()
    {
		curShape = pool.CreateEntity();
        curShape.AddPrefabChild(prefabTileShape);
		curShape.AddPrefab(prefabShape);
		curShape.AddGridSize(eBoard.gridSize.x, eBoard.gridSize.y);
		curShape.AddParent(gridsRoot.transform);

        // Each guide is one cell wide and the full board tall: a 0.5 cell and 20 rows give a box
        // of 0.5 by 10.
        var lightBoxSize = new Vector2(1, 1);
        lightBoxSize.x *= eBoard.gridSize.x;
        lightBoxSize.y *= eBoard.gridSize.y;
        lightBoxSize.y *= rows;
        
		eLightDowns = new Entity[4];
		for (int i = 0; i < eLightDowns.Length; i++)
		{
            eLightDowns[i] = pool.CreateEntity();
            eLightDowns[i].AddPrefab(prefabLightDown);
            eLightDowns[i].AddParent(gridsRoot.transform);
            eLightDowns[i].AddBox(lightBoxSize.x, lightBoxSize.y);
            // Guides start at x -10, and UpdateLightDown moves them onto their columns.
            eLightDowns[i].AddPosition(-10, 0);
		}
    }

    void CreateClearRowFull(int row)
    {
        var eRow = pool.CreateEntity();

        // Width spans every column at 96% of a cell: a 0.5 cell and 10 columns give 4.8.
        var boxSize = new Vector2(0.96f, 0.96f);
        boxSize.x *= eBoard.gridSize.x;
        boxSize.y *= eBoard.gridSize.y;
        boxSize.x *= cols;

		float boardX = gridsRoot.transform.position.x;
		// Board cells are indexed [row, column], so cell [row, 0] supplies the row's height.
		float boardY = eBoard.boardEntities.board[row, 0].position.y;

        eRow.AddParent(gridsRoot.transform);
		eRow.AddPrefab(prefabRowFull);
        eRow.AddBox(boxSize.x, boxSize.y);
        eRow.AddPosition(boardX, boardY);
        eRow.AddRowFull(fixedTickDelayTime);
    }

	void UpdateCurrentShape()
	{
        // The same colour id is stored on the TetrisMain shape and on the entity, so the cells it
        // leaves on the board can be drawn with it.
        int randomDataID = Singleton<AssetManager>.Instance.GetRandomColorIndex();

		main.GetCurrentShape().colorID = randomDataID;

		curShape.ReplaceShape(main.GetCurrentShape());
		curShape.ReplaceColorID(randomDataID);

		UpdateShapePosition();
	}

	void UpdateLightDown()
	{
		// Each guide takes its column from GetPosY(i) and its x from that column's row-0 cell; y
		// is the grid centre, which a board-tall box covers.
		float posY = gridsRoot.transform.position.y;
		for (int i = 0; i < eLightDowns.Length; i++)
		{
			var x = curShape.shape.data.GetPosY(i);
			var posX = eBoard.boardEntities.board[0, x].position.x;
			eLightDowns[i].ReplacePosition(posX, posY);
		}
	}

	/// <summary>
	/// Marks entities with isDestroy rather than removing them here; the isEnabled checks skip
	/// entities that are no longer enabled.
	/// </summary>
	void DestroyEntity()
	{
		if (curShape != null && curShape.isEnabled)
		{
			curShape.isDestroy = true;
		}

		if (eLightDowns != null)
		{
			for (int i = 0; i < eLightDowns.Length; i++)
			{
				if (eLightDowns[i].isEnabled)
				{
					eLightDowns[i].isDestroy = true;
				}
			}
		}
	}

	void UpdateShapePosition()
	{
		// position.x is the row index and position.y the column index into the board array.
		var posCurrent = main.GetCurrentShape().position;
		
		var e = eBoard.boardEntities.board[posCurrent.x, posCurrent.y];

		curShape.ReplacePosition(e.position.x, e.position.y);

		UpdateLightDown();
	}

	public void RotateCurrentShape()
	{
		// Rotation changes the shape data, so the entity's Shape component is replaced as well as
		// its position.
		if (main.Rotate())
		{
			curShape.ReplaceShape(main.GetCurrentShape());
			UpdateShapePosition();

			Singleton<SoundManager>.Instance.PlayRotate();
		}
	}

	public void MoveRight()
	{
		if (main.MoveRight())
		{
			UpdateShapePosition();
			Singleton<SoundManager>.Instance.PlayGameButton();
		}
	}

	public void MoveLeft()
	{
		if (main.MoveLeft())
		{
			UpdateShapePosition();
			Singleton<SoundManager>.Instance.PlayGameButton();
		}
	}

	/// <summary>
	/// Returns whether TetrisMain moved the shape; InputManager uses the result to choose the drop
	/// or slide sound.
	/// </summary>
	public bool MoveDown()
	{
		if (main.MoveDown())
		{
			fallingDelayTime = 0;
			UpdateShapePosition();
			return true;
		}

		return false;
	}

	void UpdateNextShape()
	{
		var shape = main.GetNextShape();
		// A null next shape hides the preview image.
		if (shape != null)
		{
			imageNextShape.gameObject.SetActive(true);
			imageNextShape.sprite = Singleton<AssetManager>.Instance.GetSpriteShape(shape.type);
		}
		else
		{
			imageNextShape.gameObject.SetActive(false);
		}
	}

	IEnumerator IEGameTick()
	{
		// Yielding 0 resumes on the next frame.
		int noWait = 0;
		var fixedWaiter = new WaitForSeconds(fixedTickDelayTime);
		var fixedWaiter2 = new WaitForSeconds(fixedTickDelayTime2);

		// Pause after a new shape appears, using the delay for level 10, the highest level
		// CheckIncreaseGameLevel reaches.
		var minWaiter = new WaitForSeconds(main.GetDelayTime(10));
		var waiter = new WaitForSeconds(tickDelayTime);

		fallingDelayTime = 0;
		while (state == State.Play || state == State.Pause)
		{
			// Pause yields one frame at a time without ticking TetrisMain or adding to
			// fallingDelayTime, so falling resumes where it stopped.
			if (state == State.Pause)
			{
				yield return 0;
			}
			else
			{
				var tickState = main.GetCurrentState();
				switch (tickState)
				{
					case TetrisMain.State.NewShape:
							Singleton<SoundManager>.Instance.PlayNewShape();
							UpdateNextShape();

							UpdateCurrentShape();

							yield return minWaiter;

							main.Tick();
							break;
					case TetrisMain.State.Falling:
							yield return noWait;

							// With tickDelayTime 0.5 at 60 fps, about 30 frames pass before Tick
							// moves the shape down one row.
							fallingDelayTime += Time.deltaTime;

							if (fallingDelayTime >= tickDelayTime)
							{
								fallingDelayTime = 0;
								main.Tick();

								UpdateShapePosition();
							}
							break;
					case TetrisMain.State.TouchGround:
							// The grace wait happens only when a sideways move is possible, giving
							// the player time to slide the shape before it locks.
							if (main.CanMoveLeft() || main.CanMoveRight())
							{
								yield return fixedWaiter2;
							}

							main.Tick();

							// If the shape was moved off its support during the wait, Tick returns
							// it to Falling, and nothing is scored.
							if (main.GetCurrentState() == TetrisMain.State.Falling)
							{
								break;
							}

							curScore += main.GetScorePerShape(gameLevel);

							var rowsClear = main.GetListRowClear();
							// Each cleared row adds GetScorePerRow: two rows at 100 each add 200
							// on top of the per-shape score.
							curScore += rowsClear.Count * main.GetScorePerRow(gameLevel);

							for (int i = 0; i < rowsClear.Count; i++)
							{
								CreateClearRowFull(rowsClear[i]);
							}

							if (rowsClear.Count > 0)
							{
								Singleton<SoundManager>.Instance.PlayClearRow();
								// Waits so the row-full effects play before UpdateBoardEntities
								// redraws the board.
								yield return fixedWaiter;
							}

							var isLevelUp = CheckIncreaseGameLevel(rowsClear.Count);
							if (isLevelUp)
							{
								tickDelayTime = main.GetDelayTime(gameLevel);
								waiter = new WaitForSeconds(tickDelayTime);
							}

							UpdateScoreText();
							UpdateBoardEntities();
							break;
					case TetrisMain.State.GameOver:
							// SetStateGameOver makes the while condition false, so the loop ends
							// after this case.
							SetStateGameOver();
							Singleton<SoundManager>.Instance.PlayGameOver();
							
							yield return fixedWaiter;

							int newBestScore = Singleton<ServicesManager>.Instance.GetHighScore();
							if (newBestScore > oldBestScore)
							{
								Singleton<SoundManager>.Instance.PlayHighScore();
							}


							Singleton<UIManager>.Instance.GameOver(curScore, newBestScore);
							break;
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// With rowsClearCount at 8, clearing 3 rows gives 11, so the level goes up and the count
	/// restarts at 0, dropping the extra row.
	/// </summary>
	bool CheckIncreaseGameLevel(int newRowsClearCount)
	{
		if (!isAutoLevelUp)
		{
			return false;
		}

		if (newRowsClearCount == 0 || gameLevel >= 10)
		{
			return false;
		}

		rowsClearCount += newRowsClearCount;
		if (rowsClearCount >= 10) // add 1 level for every 10 rows clear
		{
			gameLevel++;

			rowsClearCount = 0;

			textLevel.text = gameLevel.ToString();
			return true;
		}

		return false;
	}

	void UpdateScoreText()
	{
        // The stored high score is updated before it is read, so the high-score text never shows
        // less than the current score.
        Singleton<ServicesManager>.Instance.UpdateHighScore(curScore);
        textHighScoreAnim.StartIncreaseTo(Singleton<ServicesManager>.Instance.GetHighScore());
		textScoreAnim.StartIncreaseTo(curScore);
	}

	/// <summary>
	/// Grid id -1 hides the cell's view, -2 leaves the cell unchanged, and any other id selects a
	/// sprite; the cell prefab is added the first time a cell is filled.
	/// </summary>
	void UpdateBoardEntities()
	{
		var boards = eBoard.boardEntities.board;

		var rows = eBoard.board.rows;
		var cols = eBoard.board.cols;
		for (int r = 0; r < rows; r++)
		{
			for (int c = 0; c < cols; c++)
			{
				var id = main.GetBoard(r, c);
				var e = boards[r, c];
				if (id == -1)
				{
					if (e.hasView)
					{
						e.view.controller.GetGameObject().SetActive(false);
					}
						
				}
				else if (id != -2)
				{
					var sprite = Singleton<AssetManager>.Instance.GetSpriteGrid(id);
					
					if (!e.hasPrefab)
					{
						e.AddPrefab(eBoard.prefabChild.gameObject);
					}
					if (e.hasView)
					{
						e.view.controller.GetGameObject().SetActive(true);
					}
					
					e.ReplaceSprite(sprite);
				}
			}
		}
	}

	void StopAnimTextScore()
	{
		// Jumps the animated numbers straight to their targets.
		textScoreAnim.SetToTarget();
		textHighScoreAnim.SetToTarget();
	}

	/// <summary>
	/// Activates the FB SDK, initialising it first if needed.
	/// </summary>
	void Awake()
	{
		if (FB.IsInitialized) {
			FB.ActivateApp();
		} else {
			//Handle FB.Init
			FB.Init( () => {
				FB.ActivateApp();
			});
		}
	}

	void OnApplicationPause (bool isPaused)
	{		
        if (isPaused) 
		{
           	// Data is saved when the app goes to the background; on return the FB app activation
           	// is repeated.
           	Singleton<ServicesManager>.Instance.SaveData();
		} 
		else 
		{
			if (FB.IsInitialized) {
				FB.ActivateApp();
			} else {
				//Handle FB.Init
				FB.Init( () => {
					FB.ActivateApp();
				});
			}
		}
	}

	void OnApplicationQuit()
	{
		Singleton<ServicesManager>.Instance.SaveData();
	}

	public void PauseGame()
	{
		if (IsPlaying())
		{
			SetStatePause();
		}
	}

	public void ResumeGame()
	{
		if (IsPause())
		{
			SetStatePlay();
		}
	}

	public bool IsPlaying()
	{
		return state == State.Play;
	}

	public bool IsPause()
	{
		return state == State.Pause;
	}

	/// <summary>
	/// Leaving Play ends IEGameTick at its next loop check.
	/// </summary>
	public void SetStateHome()
	{
		state = State.Home;
		gridsRoot.SetActive(false);
		DestroyEntity();
		Singleton<InputManager>.Instance.CancelAllHoldDown();
	}

	public void SetStatePlay()
	{
		state = State.Play;
		gridsRoot.SetActive(true);
	}

	public void SetStatePause()
	{
		// Pause also hides the grid, so the board can't be viewed while paused.
		state = State.Pause;
		gridsRoot.SetActive(false);
		Singleton<InputManager>.Instance.CancelAllHoldDown();
		StopAnimTextScore();
	}

	public void SetStateGameOver()
	{
		state = State.GameOver;
		gridsRoot.SetActive(false);
		DestroyEntity();
        Singleton<InputManager>.Instance.CancelAllHoldDown();
		StopAnimTextScore();
	}
}
