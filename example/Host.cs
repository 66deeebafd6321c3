// Does the engine's part for Daltazo, and no more: builds the four scenes' objects in code (no scene
// files or art ship), runs their frames at 30 a second, carries the user's typed input to the scripts
// and switches scenes when they ask. Started by `dotnet run --project example`; one command a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using static System.FormattableString;

public class Host
{
	/// <summary>
	/// Frame multiplies this by Time.timeScale, so 30 frames make one second at timeScale 1, and a
	/// timeScale of 0 gives each frame a deltaTime of 0.
	/// </summary>
	public const float FrameTime = 1f / 30;
	/// <summary>
	/// Only Quit sets this; Main, the frames command and the second frame of a tap stop once it is
	/// true.
	/// </summary>
	public bool ended;
	public string scene;
	/// <summary>
	/// These hold the scripts that have had their Awake or Start called in this scene, so each
	/// script gets each call once; Load empties both, so the scripts of a newly loaded scene get
	/// their own calls.
	/// </summary>
	private readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>(), started = new HashSet<MonoBehaviour>();

	/// <summary>
	/// The engine's state is static, so it is all reset here first; a second Host then starts from
	/// the same values as the first, with no keys, axes or saved prefs left over.
	/// </summary>
	public Host()
	{
		Screen.width = 800;
		Screen.height = 480;
		Time.timeScale = 1;
		Application.levels = new[] { "MainScene", "Options", "LevelScene", "Test" };
		Application.isMobilePlatform = true;
		Application.requestedLevel = null;
		Application.quitRequested = false;
		Input.axes.Clear();
		Input.gyro = new Gyroscope();
		PlayerPrefs.values.Clear();
		Load("MainScene");
	}

	public static void Main()
	{
		var host = new Host();
		string line;
		// Main runs until input ends or a frame quits; it echoes each line when input comes from a
		// file, so the output shows each command above what it caused.
		while (!host.ended && (line = Console.ReadLine()) != null)
		{
			if (Console.IsInputRedirected) Console.WriteLine("> " + line);
			host.Command(line);
		}
		// If input runs out before the scripts quit, Quit still runs so they get
		// OnApplicationQuit.
		if (!host.ended) host.Quit();
	}

	public void Load(string scene)
	{
		this.scene = scene;
		GameObject.scene.Clear();
		awoken.Clear();
		started.Clear();
		// The camera and the fader are built first in every scene, and the frame walks objects in
		// build order, so their scripts run before the scene's own.
		Add("Main Camera", 0, 0, "MainCamera", new Camera()).transform.position.z = -10;
		Add("ScreenFader", 0, 0, "screenFader", new GUITexture { color = Color.black }, new ScreenFader());
		switch (scene)
		{
			case "MainScene":
				Add("Menu", 0, 0, null, new AudioSource(), new RayCastController { clickSound = Clip("click"), backgroundSound = Clip("menu music") });
				break;
			case "Options":
				Add("Options", 0, 0, null, new AudioSource(), new OptionsRaycaster { clickSound = Clip("click"), backgroundSound = Clip("menu music") });
				break;
			case "LevelScene":
				Add("LevelGenerator", 0, 0, null, new LevelGenerator());
				var manager = new LevelManager { sounds = new[] { Clip("click"), Clip("menu music") } };
				// The 15 level buttons form a 5 by 3 grid: i % 5 gives x of -6, -3, 0, 3 or 6, and
				// i / 5 gives y of 2, 0 or -2; for i = 7, "Level8" sits at (0, 0), and its button
				// and label go into the manager's arrays at index 7.
				for (int i = 0; i < 15; i++)
					Add("Level" + (i + 1), -6 + 3 * (i % 5), 2 - 2 * (i / 5), null, manager.levels[i] = new Button(), manager.levelLabels[i] = new Text());
				Add("Levels", 0, 0, null, new AudioSource(), manager);
				Add("BackButton", -7, -4, null);
				Add("NextButton", 7, -4, null);
				break;
			case "Test":
				Add("LevelGenerator", 0, 0, null, new LevelGenerator());
				var background = new BackgroundTexture();
				for (int i = 0; i < background.textures.Length; i++)
					background.textures[i] = new Sprite { name = "background" + (i + 1) };
				Add("Background", 0, 0, null, new Image(), background);
				// Daltazo is built with Make, not Add, so it stays out of the scene as a template
				// for GameManager; Instantiate copies activeSelf, so copies of it start inactive.
				var daltazo = Make("Daltazo", 0, 0, "daltazo", new Animator(), new Collider2D { size = new Vector2(1.5f, 1.5f) }, new DaltazoAIController());
				daltazo.SetActive(false);
				var tutorials = new[] { "Tutorial", "Hint1", "Hint2", "Hint3" }.Select(name => Add(name, 0, 0, null, new Animator())).ToArray();
				Add("GameManager", 0, 0, null, new AudioSource(), new GameManager { daltazoPrefab = daltazo, sounds = new[] { Clip("round start"), Clip("round music"), Clip("round end") }, tutorials = tutorials });
				Add("TimeLeft", 0, 4.5f, null, new Text());
				Add("CrossHair", 0, 0, null, new CrossHairController { clickExplode = Clip("explode") }, new Collider2D { size = new Vector2(0.5f, 0.5f) }, new AudioSource());
				Add("WinScore", 0, 1, null, new Text());
				Add("WinLevel", 0, 2, null, new Text());
				foreach (var name in new[] { "PopupWin", "PopupLose", "PopupPause" })
					Add(name, 0, 0, null, new Animator());
				Add("TargetingSystem", 0, 0, null);
				Add("LeftBorder", -6.5f, 0, null);
				Add("RightBorder", 6.5f, 0, null);
				// There are nine spawn points, three to a line: line l has y = 4 - 2l and j gives
				// x of -4, 0 or 4; for example SpawnPoint23 is at (4, 0) with the tag "line2".
				for (int line = 1; line <= 3; line++)
					for (int j = 0; j < 3; j++)
						Add("SpawnPoint" + line + (j + 1), -4 + 4 * j, 4 - 2 * line, "line" + line);
				break;
		}
		Console.WriteLine("scene: " + scene);
	}

	private static AudioClip Clip(string name) { return new AudioClip { name = name }; }

	private static GameObject Make(string name, float x, float y, string tag, params Component[] components)
	{
		var gameObject = new GameObject(name) { tag = tag };
		gameObject.transform.position = new Vector3(x, y, 0);
		foreach (var component in components)
			gameObject.AddComponent(component);
		return gameObject;
	}

	/// <summary>
	/// Make builds an object without putting it in the scene, while Add also puts it there, where
	/// finds and frames can reach it.
	/// </summary>
	private static GameObject Add(string name, float x, float y, string tag, params Component[] components)
	{
		var gameObject = Make(name, x, y, tag, components);
		GameObject.scene.Add(gameObject);
		return gameObject;
	}

	// the scripts of the objects that are still in the scene and active, looked at as the walk reaches each
	private static IEnumerable<MonoBehaviour> Scripts(IEnumerable<GameObject> objects)
	{
		// Callers pass a copy of the scene taken before the walk, so objects that scripts
		// instantiate during it wait for the next pass.
		return objects.Where(g => g.activeSelf && GameObject.scene.Contains(g)).SelectMany(g => g.components.OfType<MonoBehaviour>());
	}

	private static void Call(MonoBehaviour script, string method)
	{
		// Only a public method with no parameters is found, because GetMethod without binding
		// flags searches only public members. DoNotWrapExceptions makes a script's exception
		// surface as itself and leave the frame.
		var found = script.GetType().GetMethod(method, Type.EmptyTypes);
		if (found != null) found.Invoke(script, BindingFlags.DoNotWrapExceptions, null, null, null);
	}

	// one frame: Awake, Start, the input of the frame (a button's click), Update, then the scene or quit asked for
	public void Frame(Action input = null)
	{
		// Awake runs for every script before any Start, and Start only for enabled ones; a script
		// enabled later gets its Start in a later frame. Update only runs for scripts that have
		// started.
		Time.deltaTime = FrameTime * Time.timeScale;
		var objects = GameObject.scene.ToArray();
		foreach (var script in Scripts(objects))
			if (awoken.Add(script)) Call(script, "Awake");
		foreach (var script in Scripts(objects))
			if (script.enabled && started.Add(script)) Call(script, "Start");
		// The input runs after Start, so it meets set-up scripts, and before Update, which sees
		// what it changed.
		if (input != null) input();
		foreach (var script in Scripts(objects))
			if (script.enabled && started.Contains(script)) Call(script, "Update");
		// Keys and the mouse press count for one frame only, but axes, the gyro rate and the
		// touches keep their values until a later command changes them.
		Input.keysDown.Clear();
		Input.mouseButtonDown = false;
		// The scene change waits until every script has run this frame, and a quit in the same
		// frame wins over a scene request.
		if (Application.quitRequested)
			Quit();
		else if (Application.requestedLevel != null)
		{
			var scene = Application.requestedLevel;
			Application.requestedLevel = null;
			Load(scene);
		}
	}

	public void Quit()
	{
		// OnApplicationQuit reaches every active script, enabled or not.
		foreach (var script in Scripts(GameObject.scene.ToArray()))
			Call(script, "OnApplicationQuit");
		Console.WriteLine("quit");
		ended = true;
	}

	private static void Click(string method, object[] args)
	{
		// The types come from the arguments, so "click Name 3" looks for a method Name(int) and
		// "click Name" for Name(); only the first active script in build order that has one is
		// called.
		var types = args.Select(a => a.GetType()).ToArray();
		foreach (var script in Scripts(GameObject.scene.ToArray()))
		{
			var found = script.GetType().GetMethod(method, types);
			if (found == null) continue;
			found.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
			return;
		}
		Console.WriteLine("nothing here does " + method);
	}

	private static bool Number(string[] words, int index, out float value)
	{
		// A missing word gives null, which TryParse turns down; the invariant culture makes "0.5"
		// parse the same way in any locale.
		return float.TryParse(words.ElementAtOrDefault(index), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	public void Command(string line)
	{
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float x, y;
		int n = 0;
		switch (words.FirstOrDefault())
		{
			// If a third word is not a whole number, the command falls through to "not a command".
			case "click" when words.Length == 2 || words.Length == 3 && int.TryParse(words[2], out n):
				var args = words.Length == 3 ? new object[] { n } : new object[0];
				Frame(() => Click(words[1], args));
				break;
			case "key" when words.Length == 2 && (words[1] == "Escape" || words[1] == "Backspace"):
				Input.keysDown.Add(Enum.Parse<KeyCode>(words[1]));
				Frame();
				break;
			// For example, "axis 1 -0.5" keeps Horizontal at 1 and Vertical at -0.5 for all later
			// frames, until another axis command.
			case "axis" when words.Length == 3 && Number(words, 1, out x) && Number(words, 2, out y):
				Input.axes["Horizontal"] = x;
				Input.axes["Vertical"] = y;
				Frame();
				break;
			case "mouse" when words.Length == 1:
				Input.mouseButtonDown = true;
				Frame();
				break;
			case "tap" when words.Length == 1:
				// A tap takes two frames, a Began touch and then an Ended one. The second frame is
				// skipped if the first quits, and the touches are emptied after, so later frames
				// see touchCount 0.
				Input.touches = new[] { new Touch { phase = TouchPhase.Began } };
				Frame();
				Input.touches = new[] { new Touch { phase = TouchPhase.Ended } };
				if (!ended) Frame();
				Input.touches = new Touch[0];
				break;
			case "gyro" when words.Length == 3 && Number(words, 1, out x) && Number(words, 2, out y):
				Input.gyro.rotationRate = new Vector3(x, y, 0);
				Frame();
				break;
			case "platform" when words.Length == 2 && (words[1] == "pc" || words[1] == "mobile"):
				Application.isMobilePlatform = words[1] == "mobile";
				Frame();
				break;
			case "frames" when words.Length == 2 && int.TryParse(words[1], out n):
				// A count of 0 or less runs no frame, and a frame that quits stops the count
				// early.
				for (; n > 0 && !ended; n--) Frame();
				break;
			case "show" when words.Length == 1:
				Show();
				break;
			default:
				Console.WriteLine("not a command: " + line);
				break;
		}
	}

	public void Show()
	{
		foreach (var gameObject in GameObject.scene.Where(g => g.activeSelf))
		{
			var position = gameObject.transform.position;
			// "0.##" drops the zeros after the point, so a point at (-6, 4.5) prints as "(-6,
			// 4.5)"; after it come any text, the animator's bools as name=value, whether the
			// button is interactable, and the sprite's name.
			var line = Invariant($"{gameObject.name} ({position.x:0.##}, {position.y:0.##})");
			var text = gameObject.GetComponent<Text>();
			if (text != null) line += " text \"" + text.text + "\"";
			var animator = gameObject.GetComponent<Animator>();
			if (animator != null) line += string.Concat(animator.values.Select(v => " " + v.Key + "=" + v.Value));
			var button = gameObject.GetComponent<Button>();
			if (button != null) line += " interactable=" + button.interactable;
			var image = gameObject.GetComponent<Image>();
			if (image != null && image.sprite != null) line += " sprite " + image.sprite.name;
			Console.WriteLine(line);
		}
	}
}
