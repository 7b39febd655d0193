/*
 * Builds the game's scene from code, with each component wired as the editor would, then drives it
 * from text commands and prints it as text. Build must run first: it resets the engine and the
 * shared entity pool, creates every object and keeps the panels for Screen. Do turns one command
 * into input, a method call or an event, then advances the engine by whole frames of one sixtieth
 * of a second, releasing keys and buttons afterwards. Screen and Board read the state back from
 * the UI texts, the active panels and the tile sprites under the grid root.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The game's scene, built as the inspector would, played from typed lines and printed as a screen.
/// </summary>
public static class Scene
{
	/// <summary>
	/// Seconds per engine frame; Frames divides by it, so 0.5 seconds becomes 30 frames.
	/// </summary>
	const float frameTime = 1 / 60f;

	/// <summary>
	/// The four panels, in the order Screen lists them.
	/// </summary>
	static GameObject[] panels;

	public static void Build()
	{
		// The engine is reset and the core pool replaced, so a second Build starts with no
		// leftover objects or entities.
		Engine.Reset();
		Pools.sharedInstance = new Pools();

		var game = new GameObject("GameManager");
		game.AddComponent<SystemController>();
		var gameManager = game.AddComponent<GameManager>();
		gameManager.prefabTile = Prefab("Tile", true);
		gameManager.prefabTileShape = Prefab("TileShape", true);
		gameManager.prefabShape = Prefab("Shape", false);
		gameManager.prefabRowFull = Prefab("RowFull", false);
		gameManager.prefabLightDown = Prefab("LightDown", false);
		gameManager.gridsRoot = new GameObject("Grids");
		// Sized cols by rows; Board divides tile positions by this size to find their cells.
		gameManager.gridsRoot.AddComponent<BoxCollider2D>().size = new Vector2(gameManager.cols, gameManager.rows);
		gameManager.imageNextShape = new GameObject("NextShape").AddComponent<Image>();
		gameManager.textScore = Text("Score", null, "0");
		gameManager.textHighScore = Text("HighScore", null, "0");
		gameManager.textLevel = Text("Level", null, "1");
		gameManager.textScoreAnim = gameManager.textScore.gameObject.AddComponent<TextNumberHelper>();
		gameManager.textHighScoreAnim = gameManager.textHighScore.gameObject.AddComponent<TextNumberHelper>();

		var input = new GameObject("InputManager").AddComponent<InputManager>();
		// Named so a hold command can find each button by its GameObject name.
		new GameObject("Left").AddComponent<ButtonHoldDown>().onHold.AddListener(input.ButtonLeftFast);
		new GameObject("Right").AddComponent<ButtonHoldDown>().onHold.AddListener(input.ButtonRightFast);
		new GameObject("Down").AddComponent<ButtonHoldDown>().onHold.AddListener(input.ButtonDownFast);

		var sound = new GameObject("SoundManager").AddComponent<SoundManager>();
		sound.soundAudio = sound.gameObject.AddComponent<AudioSource>();
		sound.musicAudio = sound.gameObject.AddComponent<AudioSource>();
		var clips = new SoundManager.AudioClips();
		foreach (var field in typeof(SoundManager.AudioClips).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
		{
			// Every AudioClip field of AudioClips gets a clip named after the field, and the whole
			// set then goes into the manager's private field.
			field.SetValue(clips, new AudioClip { name = field.Name });
		}
		Inspect(sound, "clips", clips);

		var ui = new GameObject("UIManager").AddComponent<UIManager>();
		// Assigned inline, so the manager's fields and the panel list hold the same objects; only
		// the setting panel starts hidden.
		panels = new[] { ui.panelHome = new GameObject("Home"), ui.panelPause = new GameObject("Pause"), ui.panelGameOver = new GameObject("GameOver"), ui.panelSetting = new GameObject("Setting") };
		ui.panelSetting.SetActive(false);
		ui.textGameOverScore = Text("Score", ui.panelGameOver, "");
		ui.textGameOverBest = Text("Best", ui.panelGameOver, "");

		var items = new SettingManager.InspectorItems();
		foreach (var field in typeof(SettingManager.InspectorItems).GetFields().Where(f => f.FieldType == typeof(GameObject)))
		{
			// A field named XObj becomes a child X of the setting panel, so Screen lists it under
			// that panel.
			var item = new GameObject(field.Name.Replace("Obj", ""));
			item.transform.SetParent(ui.panelSetting.transform);
			field.SetValue(items, item);
		}
		items.LevelStartDropDown = new GameObject("LevelStart").AddComponent<Dropdown>();
		Inspect(new GameObject("SettingManager").AddComponent<SettingManager>(), "items", items);

		new GameObject("ServicesManager").AddComponent<ServicesManager>();
		new GameObject("GameServicesController").AddComponent<GameServicesController>();
		// Runs one frame before Program prints the first screen.
		Engine.Frame(frameTime);
	}

	/// <summary>
	/// click Type.Method [int], key KeyCode seconds, hold ButtonName seconds, wait seconds,
	/// app pause, app resume.
	/// </summary>
	public static void Do(string line)
	{
		// An empty or blank line leaves no words, so words[0] throws; the catch reports it and,
		// since frames starts at 1, one frame still runs, as for an unknown command.
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		int frames = 1;
		ButtonHoldDown button = null;
		try
		{
			switch (words[0])
			{
				case "click":
					var names = words[1].Split('.');
					// names[0] is a type in the game's assembly and names[1] a public method of
					// the scene's object of that type; each further word is parsed as an int
					// argument, e.g. click UIManager.Play.
					var target = UnityEngine.Object.FindObjectOfType(typeof(GameManager).Assembly.GetType(names[0]));
					target.GetType().GetMethod(names[1]).Invoke(target, words.Skip(2).Select(w => (object)int.Parse(w)).ToArray());
					break;
				case "key":
					Input.keys.Add(Enum.Parse<KeyCode>(words[1]));
					frames = Frames(words[2]);
					break;
				case "hold":
					button = Resources.FindObjectsOfTypeAll<ButtonHoldDown>().First(b => b.gameObject.name == words[1]);
					// Pressed before the frames run and released after them, so the button counts
					// as held for exactly those frames.
					button.OnPointerDown(new PointerEventData());
					frames = Frames(words[2]);
					break;
				case "wait":
					frames = Frames(words[1]);
					break;
				case "app":
					Engine.Send("OnApplicationPause", words[1] == "pause");
					// A pause or resume event advances no frame.
					frames = 0;
					break;
			}
		}
		catch (Exception e)
		{
			// Reflection wraps an exception thrown inside the invoked method, so the inner one
			// carries the useful message.
			Console.WriteLine("cannot do '" + line + "': " + (e.InnerException ?? e).Message);
		}

		for (int i = 0; i < frames; i++)
		{
			Engine.Frame(frameTime);
		}
		Input.keys.Clear();
		button?.OnPointerUp(new PointerEventData());
	}

	public static string Screen()
	{
		var gameManager = GameManager.Instance;
		var next = gameManager.imageNextShape;
		var sound = Singleton<SoundManager>.Instance;
		// The next-shape field shows '-' when the preview is hidden or has no sprite.
		var screen = "score " + gameManager.textScore.text + "  high " + gameManager.textHighScore.text + "  level " + gameManager.textLevel.text
			+ "  next " + (next.gameObject.activeSelf && next.sprite != null ? next.sprite.name : "-")
			+ "  sound " + (sound.soundAudio.mute ? "off" : "on") + "  music " + (sound.musicAudio.mute ? "off" : "on") + "\npanels:";
		// Only panels active in the hierarchy are listed, each with its active children and a Text
		// child's text, e.g. GameOver[ Score=12 Best=30 ].
		foreach (var panel in panels.Where(p => p.activeInHierarchy))
		{
			screen += " " + panel.name + "[";
			for (int i = 0; i < panel.transform.childCount; i++)
			{
				var child = panel.transform.GetChild(i).gameObject;
				var text = child.GetComponent<Text>();
				screen += child.activeSelf ? " " + child.name + (text != null ? "=" + text.text : "") : "";
			}
			screen += " ]";
		}
		// When Board returns null, only the two header lines are printed.
		return screen + "\n" + string.Concat((Board() ?? new string[0]).Select(row => row + "\n"));
	}

	/// <summary>
	/// The board drawn from the tiles active under gridsRoot: each cell the first letter of its
	/// tile's sprite name, '.' where none. Null while the board is hidden.
	/// </summary>
	public static string[] Board()
	{
		var gameManager = GameManager.Instance;
		var root = gameManager.gridsRoot;
		if (!root.activeInHierarchy)
		{
			return null;
		}

		var size = root.GetComponent<BoxCollider2D>().size;
		var cells = new char[gameManager.rows, gameManager.cols];
		for (int r = 0; r < gameManager.rows; r++)
		{
			for (int c = 0; c < gameManager.cols; c++)
			{
				cells[r, c] = '.';
			}
		}

		void Draw(Transform parent)
		{
			for (int i = 0; i < parent.childCount; i++)
			{
				var tile = parent.GetChild(i);
				// An inactive tile is skipped together with everything under it; a tile without a
				// sprite is still searched for child tiles.
				if (!tile.gameObject.activeSelf)
				{
					continue;
				}
				var sprite = tile.GetComponent<SpriteRenderer>()?.sprite;
				if (sprite != null)
				{
					// Columns count from the box's left edge and rows from its top edge: with the
					// root at (0, 0), size 10 by 20, 10 cols and 20 rows, a tile at (-4.5, 9.5)
					// gives c = floor(0.5) = 0 and r = floor(0.5) = 0, the top-left cell.
					int c = (int)Math.Floor((tile.position.x - root.transform.position.x + size.x / 2) / size.x * gameManager.cols);
					int r = (int)Math.Floor((root.transform.position.y + size.y / 2 - tile.position.y) / size.y * gameManager.rows);
					// A later tile on the same cell overwrites the earlier letter.
					cells[r, c] = sprite.name[0];
				}
				Draw(tile);
			}
		}
		Draw(root.transform);

		return Enumerable.Range(0, gameManager.rows)
			.Select(r => new string(Enumerable.Range(0, gameManager.cols).Select(c => cells[r, c]).ToArray())).ToArray();
	}

	static GameObject Prefab(string name, bool isTile)
	{
		var prefab = new GameObject(name);
		// Prefabs start inactive; tile prefabs get the SpriteRenderer that the view systems set
		// and Board reads.
		prefab.SetActive(false);
		if (isTile)
		{
			prefab.AddComponent<SpriteRenderer>();
		}
		return prefab;
	}

	static Text Text(string name, GameObject panel, string text)
	{
		var label = new GameObject(name).AddComponent<Text>();
		label.text = text;
		// With a null panel the label stays at the top level, where Screen does not list it.
		label.transform.SetParent(panel?.transform);
		return label;
	}

	static int Frames(string seconds)
	{
		// Invariant culture parses 0.5 the same in every locale; the count is rounded, so 0.25
		// seconds gives 15 frames.
		return (int)Math.Round(float.Parse(seconds, CultureInfo.InvariantCulture) / frameTime);
	}

	// Sets a private [SerializeField] field, as the inspector does.
	static void Inspect(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}
