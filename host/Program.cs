// The start: a console program that does the engine's part. It registers the scenes, runs frames
// at 30 per second of game time and passes the user's commands on to the game, one a line.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Start(args.FirstOrDefault() ?? "Splash", Environment.GetEnvironmentVariable("GAME_SAVE_PATH")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".gravity-platformer"));
		Console.WriteLine("Type commands (key, tilt, press, slide, touch, leave, wait, show, quit).");
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
			Execute(line);
	}

	// Save files go to GAME_SAVE_PATH, or to a folder in the user's home.
	public static void Start(string scene, string savePath)
	{
		Engine.Reset();
		Application.dataPath = AppContext.BaseDirectory;
		Application.persistentDataPath = savePath;
		Directory.CreateDirectory(savePath);
		Scenes.Register();
		Engine.LoadScene(scene);
	}

	static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
	static float Number(string text) { return float.Parse(text, Invariant); }

	public static void Execute(string line)
	{
		string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		try
		{
			switch (words[0])
			{
				case "key": Input.SetKey(Key(words[1]), words[2] == "down"); break;
				case "tilt": Input.acceleration = new Vector3(Number(words[1]), 0, 0); break;
				case "press": Press(words[1], words.Length > 2 ? words[2] : null); break;
				case "slide": Engine.Objects.Select(o => o.GetComponent<UIScrollBar>()).First(s => s != null).value = Number(words[1]); break;
				case "touch": Contact(words, true); break;
				case "leave": Contact(words, false); break;
				case "wait": Engine.Run(Number(words[1])); break;
				case "show": Console.WriteLine(Status()); break;
				case "quit": Engine.QuitRequested = true; break;
				default: Console.WriteLine("Unknown command: " + words[0]); break;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is InvalidOperationException)
		{
			Console.WriteLine("Cannot do '" + line.Trim() + "': " + e.Message);
		}
	}

	static KeyCode Key(string name)
	{
		switch (name.ToLowerInvariant())
		{
			case "up": return KeyCode.UpArrow;
			case "down": return KeyCode.DownArrow;
			case "left": return KeyCode.LeftArrow;
			case "right": return KeyCode.RightArrow;
			default: return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
		}
	}

	static GameObject Named(string name)
	{
		return Engine.Find(name) ?? throw new ArgumentException("no object named " + name);
	}

	// A UI button: calls the public method on the object that holds it.
	static void Press(string target, string arg)
	{
		string[] parts = target.Split('.');
		object value = arg == null ? null : int.TryParse(arg, out int i) ? i : float.TryParse(arg, NumberStyles.Float, Invariant, out float f) ? f : (object)arg;
		Named(parts[0]).SendMessage(parts[1], value);
	}

	static Collider ColliderOf(string name)
	{
		GameObject go = Named(name);
		return go.GetComponent<Collider>() ?? go.GetComponentInChildren<Collider>() ?? throw new ArgumentException(name + " has no collider");
	}

	// touch A [B] [nx ny]: A touches B (or the hero touches A), normal as the first sees it.
	static void Contact(string[] words, bool touch)
	{
		string[] names = words.Skip(1).Where(w => !float.TryParse(w, NumberStyles.Float, Invariant, out _)).ToArray();
		float[] normal = words.Skip(1).Where(w => float.TryParse(w, NumberStyles.Float, Invariant, out _)).Select(Number).ToArray();
		Collider first = names.Length > 1 ? ColliderOf(names[0]) : Player.Instance.collider;
		Collider second = ColliderOf(names[names.Length - 1]);
		if (!touch) Physics.Leave(first, second);
		else Physics.Touch(first, second, normal.Length == 2 ? new Vector3(normal[0], normal[1], 0) : Vector3.up);
	}

	public static string Status()
	{
		GameManager game = GameManager.Instance;
		if (!game) return "scene=" + Application.loadedLevelName;
		Player hero = Player.Instance;
		GravityManager gravity = GravityManager.Instance;
		HUDManager hud = HUDManager.Instance;
		return string.Format(Invariant, "scene={0} level={1} game={2} hero={3} state={4} health={5:0.00} deaths={6} checkpoint={7} gravity={8} {9:0.0}G {10} time={11} award={12} bonuses={13}",
			Application.loadedLevelName, game.currentLevel?.number, game.GameState, hero.transform.position, hero.state, hero.health,
			hud.deaths, hero.i, gravity.state, gravity.level, gravity.gravity, hud.roundedTime, hud.awardState, hud.bonusCount);
	}
}
