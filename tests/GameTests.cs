using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Tetris;
using UnityEngine;
using Xunit;

public class GameTests
{
	StringWriter output = new StringWriter();

	public GameTests()
	{
		// Each test starts without saved prefs, so high score and settings begin at their
		// defaults.
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "game-tests-prefs.txt");
		File.Delete(PlayerPrefs.path);
		// Logs such as "sound ..." and "Score submitted" are captured here so the tests can count
		// them.
		Console.SetOut(output);
		Scene.Build();
	}

	/// <summary>
	/// Shapes are random, so new games are made until the first two shapes match. This never
	/// returns if the pair cannot come up.
	/// </summary>
	static TetrisMain NewGame(int rows, int cols, ShapeType current, ShapeType next)
	{
		var main = new TetrisMain(rows, cols);
		while (main.GetCurrentShape().type != current || main.GetNextShape().type != next)
		{
			main = new TetrisMain(rows, cols);
		}
		return main;
	}

	// Falls to the floor, touches it and locks.
	static void Drop(TetrisMain main)
	{
		main.Tick();
		while (main.MoveDown()) { }
		main.Tick();
		main.Tick();
	}

	/// <summary>
	/// Gives the first column holding a non-'.' cell in any row. First throws if the board is
	/// empty.
	/// </summary>
	static int LeftmostColumn(string[] board)
	{
		return Enumerable.Range(0, board[0].Length).First(c => board.Any(row => row[c] != '.'));
	}

	[Fact]
	public void MovesStopAtWallsFloorAndLockedCells()
	{
		var main = NewGame(20, 10, ShapeType.O, ShapeType.O);
		int moves = 0;
		while (main.MoveLeft()) moves++;
		Assert.Equal(4, moves);
		Assert.False(main.CanMoveLeft());
		Assert.True(main.CanMoveRight());

		Drop(main);
		while (main.MoveLeft()) { }
		int falls = 0;
		while (main.MoveDown()) falls++;
		Assert.Equal(16, falls);
		Assert.Equal(TetrisMain.State.NewShape, main.GetCurrentState());
	}

	[Fact]
	public void RotationIsBlockedByTheTopAndTheWalls()
	{
		var main = NewGame(20, 10, ShapeType.I, ShapeType.O);
		Assert.False(main.Rotate());
		main.MoveDown();
		Assert.True(main.Rotate());
		while (main.MoveLeft()) { }
		Assert.Equal(0, main.GetCurrentShape().GetPosY(0));
		Assert.False(main.Rotate());
	}

	[Fact]
	public void FullRowIsClearedAndTheRowsAboveDrop()
	{
		var main = NewGame(6, 4, ShapeType.L, ShapeType.I);
		main.GetCurrentShape().colorID = 1;
		Drop(main);
		main.GetCurrentShape().colorID = 2;
		main.MoveDown();
		main.Rotate();
		main.MoveRight();
		main.MoveRight();
		Drop(main);

		Assert.Equal(new[] { 5 }, main.GetListRowClear());
		// Empty cells are negative and show as '.'. Other cells show their colorID, so 1 and 2
		// tell apart the cells of the two shapes.
		var board = Enumerable.Range(0, 6).Select(r => string.Concat(Enumerable.Range(0, 4).Select(c => main.GetBoard(r, c) < 0 ? "." : main.GetBoard(r, c).ToString())));
		Assert.Equal(new[] { "....", "....", "....", "...2", "...2", "..12" }, board);
	}

	[Fact]
	public void GameEndsWhenANewShapeDoesNotFitAndNothingMovesAfter()
	{
		var main = new TetrisMain(20, 10);
		// The cap of 30 drops ends the loop even if the game never ends.
		for (int i = 0; i < 30 && main.GetCurrentState() != TetrisMain.State.GameOver; i++)
		{
			Drop(main);
		}
		Assert.Equal(TetrisMain.State.GameOver, main.GetCurrentState());
		// A true result would stop the || chain, so the assert holds only if every call returns
		// false.
		Assert.False(main.MoveLeft() || main.MoveRight() || main.MoveDown() || main.Rotate() || main.CanMoveLeft());
	}

	[Fact]
	public void LockedShapeShowsOnTheBoardAndScores()
	{
		Scene.Do("click UIManager.Play");
		Scene.Do("hold Down 0.5");
		Scene.Do("wait 2");
		Assert.Contains(Scene.Board()[19], char.IsDigit);
		Assert.Equal("1", GameManager.Instance.textScore.text);
	}

	[Fact]
	public void TenRowsClearedAtOnceRaiseTheLevel()
	{
		Scene.Do("click UIManager.Play");
		var flags = BindingFlags.Instance | BindingFlags.NonPublic;
		// The game's board is private and is read by reflection. Filling rows 10 to 19 makes ten
		// full rows before the next shape locks.
		var main = typeof(GameManager).GetField("main", flags).GetValue(GameManager.Instance);
		var board = (int[,])typeof(TetrisMain).GetField("board", flags).GetValue(main);
		for (int r = 10; r < 20; r++)
		{
			for (int c = 0; c < 10; c++)
			{
				board[r, c] = 0;
			}
		}
		Scene.Do("hold Down 0.5");
		Scene.Do("wait 2");
		Assert.Equal("2", GameManager.Instance.textLevel.text);
		Assert.Equal("101", GameManager.Instance.textScore.text);
		// Splitting on a text that occurs n times gives n + 1 parts, so 2 means "sound clearRow"
		// was logged exactly once.
		Assert.Equal(2, output.ToString().Split("sound clearRow").Length);
	}

	[Fact]
	public void HomeEndsTheGameAndTheNextStartsOnAnEmptyBoard()
	{
		Scene.Do("click UIManager.Play");
		Scene.Do("hold Down 0.5");
		Scene.Do("wait 2");
		Scene.Do("click UIManager.Home");
		Assert.Contains("panels: Home[ ]", Scene.Screen());
		Assert.Null(Scene.Board());
		Scene.Do("click UIManager.Play");
		Assert.DoesNotContain(Scene.Board()[19], char.IsDigit);
	}

	[Fact]
	public void TheShapeShowsWhereItFallsEachSoundPlaysOnceAndARestartLeavesOnlyTheNewShape()
	{
		Scene.Do("click UIManager.Play");
		Scene.Do("wait 2");
		var main = (TetrisMain)typeof(GameManager).GetField("main", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameManager.Instance);
		var board = Scene.Board();
		for (int i = 0; i < 4; i++)
		{
			// The board strings are indexed row first, so GetPosX gives the row and GetPosY the
			// column.
			Assert.NotEqual('.', board[main.GetCurrentShape().GetPosX(i)][main.GetCurrentShape().GetPosY(i)]);
		}
		// One rotate and one drop, each heard once.
		Scene.Do("key UpArrow 0.1");
		Scene.Do("hold Down 0.1");
		Assert.Equal(2, output.ToString().Split("sound rotate").Length);
		Assert.Equal(2, output.ToString().Split("sound dropDown").Length);
		Scene.Do("click UIManager.Play");
		// A restart must leave only the four cells of the new shape.
		Assert.Equal(4, Scene.Board().Sum(row => row.Count(c => c != '.')));
	}

	[Fact]
	public void PauseStopsTheFall()
	{
		Scene.Do("click UIManager.Play");
		Scene.Do("wait 0.3");
		var before = Scene.Board();
		Scene.Do("click UIManager.Pause");
		Assert.Null(Scene.Board());
		Scene.Do("wait 3");
		Scene.Do("click UIManager.Resume");
		Assert.Equal(before, Scene.Board());
	}

	[Fact]
	public void HoldingAButtonMovesAtTheFastRate()
	{
		Scene.Do("click UIManager.Play");
		Scene.Do("wait 0.2");
		int start = LeftmostColumn(Scene.Board());
		// 0.2 s gives three moves at the fast rate (0.08 s) and two at the key rate (0.12 s).
		Scene.Do("hold Left 0.2");
		Assert.Equal(start - 3, LeftmostColumn(Scene.Board()));
	}

	[Fact]
	public void SettingCancelRestoresAndDefaultResets()
	{
		var sound = Singleton<SoundManager>.Instance;
		Scene.Do("click UIManager.OpenSetting");
		Scene.Do("click SettingManager.SoundClickOn");
		Scene.Do("click SettingManager.LevelStartDropDownChange 4");
		Assert.True(sound.soundAudio.mute);
		Scene.Do("click SettingManager.Cancel");
		Assert.False(sound.soundAudio.mute);

		Scene.Do("click UIManager.OpenSetting");
		Scene.Do("click SettingManager.MusicClickOn");
		Scene.Do("click SettingManager.LevelStartDropDownChange 2");
		Scene.Do("click SettingManager.Ok");
		Scene.Do("click UIManager.Play");
		Assert.True(sound.musicAudio.mute);
		Assert.Equal("3", GameManager.Instance.textLevel.text);

		Scene.Do("click SettingManager.Default");
		Assert.False(sound.musicAudio.mute);
		Assert.Equal(1, Singleton<ServicesManager>.Instance.GetSetting().levelStart);
	}

	[Fact]
	public void HighScoreSurvivesSaveAndLoad()
	{
		Scene.Do("click UIManager.Play");
		Scene.Do("hold Down 20");
		int best = Singleton<ServicesManager>.Instance.GetHighScore();
		Assert.True(best > 0);
		Scene.Do("app pause");

		// The prefs file is deleted only in the constructor, so the rebuilt scene reads whatever
		// was saved before it.
		Scene.Build();
		Scene.Do("click UIManager.Play");
		Assert.Equal(best, Singleton<ServicesManager>.Instance.GetHighScore());
	}

	[Fact]
	public void GameOverSubmitsTheScoreAndUnlocksTheAchievementsReached()
	{
		// A score of 60 passes the 50-point achievement but not the 100-point one.
		Singleton<UIManager>.Instance.GameOver(60, 80);
		Assert.Contains("GameOver[ Score=60 Best=80 ]", Scene.Screen());
		Assert.Contains("Score submitted", output.ToString());
		Assert.Contains("50_Points: 100%", output.ToString());
		Assert.DoesNotContain("100_Points", output.ToString());
	}

	[Fact]
	public void SampleInputPlaysFromPlayToGameOver()
	{
		foreach (var line in File.ReadLines(Path.Combine(AppContext.BaseDirectory, "sample.txt")))
		{
			Scene.Do(line);
		}
		Assert.Contains("panels: GameOver[", Scene.Screen());
		Assert.Null(Scene.Board());
		Assert.Contains("Leaderboards: NormalLBGet5", output.ToString());
	}
}
