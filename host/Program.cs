// The start: a console program that does the engine's part. It registers the scenes, runs frames
// at 30 per second of game time and passes the user's commands on to the game, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Start must run before any Execute call, because every command looks up objects, buttons or the
/// hero in the scene that Start loaded and the scenes that it registered.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		// The first argument names the scene to open, defaulting to "Splash"; the save folder is
		// GAME_SAVE_PATH if it is set, otherwise ".gravity-platformer" in the user's home folder.
		Start(args.FirstOrDefault() ?? "Splash", Environment.GetEnvironmentVariable("GAME_SAVE_PATH")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".gravity-platformer"));
		Console.WriteLine("Type commands (key, tilt, press, slide, touch, leave, wait, show, quit).");
		string line;
		// The loop stops when a `quit` command sets QuitRequested or when input ends, since
		// ReadLine returns null at end of input.
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
			Execute(line);
	}

	// Save files go to GAME_SAVE_PATH, or to a folder in the user's home.
	public static void Start(string scene, string savePath)
	{
		// The order matters: Register reads Levels.json under Application.dataPath, so dataPath is
		// set before it, and LoadScene can only find scenes once Register has filled the table.
		Engine.Reset();
		Application.dataPath = AppContext.BaseDirectory;
		Application.persistentDataPath = savePath;
		Directory.CreateDirectory(savePath);
		Scenes.Register();
		Engine.LoadScene(scene);
	}

	static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
	/// <summary>
	/// The invariant culture makes "0.5" parse the same way on every machine locale.
	/// </summary>
	static float Number(string text) { return float.Parse(text, Invariant); }

	public static void Execute(string line)
	{
		// Runs of spaces or tabs count as one separator, so a blank line gives no words and is
		// ignored.
		string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		try
		{
			switch (words[0])
			{
				// For example, "key left down" presses LeftArrow; any third word other than "down"
				// releases the key.
				case "key": Input.SetKey(Key(words[1]), words[2] == "down"); break;
				// Only the x part of the tilt is set; y and z are always zero.
				case "tilt": Input.acceleration = new Vector3(Number(words[1]), 0, 0); break;
				case "press": Press(words[1], words.Length > 2 ? words[2] : null); break;
				case "slide": Slide(Number(words[1])); break;
				case "touch": Contact(words, true); break;
				case "leave": Contact(words, false); break;
				case "wait": Engine.Run(Number(words[1])); break;
				// "show NAME" describes one object, and a bare "show" prints the game status line.
				case "show": Console.WriteLine(words.Length > 1 ? Describe(words[1]) : Status()); break;
				case "quit": Engine.QuitRequested = true; break;
				default: Console.WriteLine("Unknown command: " + words[0]); break;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is InvalidOperationException || e is InvalidCastException)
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
			// Other names are matched case-insensitively against KeyCode names, so "space" gives
			// KeyCode.Space; an unknown name throws ArgumentException.
			default: return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
		}
	}

	static GameObject Named(string name)
	{
		return Engine.Find(name) ?? throw new ArgumentException("no object named " + name);
	}

	// A UI button: calls the public method on the object that holds it, once its button is shown.
	static void Press(string target, string arg)
	{
		string[] parts = target.Split('.');
		// An argument is tried as an int first, then as a float, then kept as a string; for
		// example "2" becomes int 2, "0.5" becomes float 0.5, and no argument becomes null.
		object value = arg == null ? null : int.TryParse(arg, out int i) ? i : float.TryParse(arg, NumberStyles.Float, Invariant, out float f) ? f : (object)arg;
		GameObject go = Named(parts[0]);
		// The shown check applies only to targets listed in Scenes.Buttons; other methods are sent
		// without it. A target with no dot makes parts[1] throw.
		if (Scenes.Buttons.TryGetValue(target, out GameObject button)) Shown(button);
		go.SendMessage(parts[1], value);
	}

	static void Slide(float value)
	{
		// This takes the first UIScrollBar in Engine.Objects, and First throws
		// InvalidOperationException when there is none.
		UIScrollBar slider = Engine.Objects.Select(o => o.GetComponent<UIScrollBar>()).First(s => s != null);
		Shown(slider.gameObject);
		slider.value = value;
	}

	// In the game a hidden button cannot be pressed.
	static void Shown(GameObject button)
	{
		if (!button || !button.activeInHierarchy) throw new InvalidOperationException(button.name + " is not shown");
	}

	static Collider ColliderOf(string name)
	{
		GameObject go = Named(name);
		// A crate holder has no collider of its own, so its box's collider is found among its
		// children.
		return go.GetComponent<Collider>() ?? go.GetComponentInChildren<Collider>() ?? throw new ArgumentException(name + " has no collider");
	}

	// touch A [B] [nx ny]: A touches B (or the hero touches A), normal as the first sees it.
	static void Contact(string[] words, bool touch)
	{
		// Numeric words form the normal and the rest are names. For example, "touch Button1 0 -1"
		// makes the hero touch Button1 with normal (0, -1, 0). If the count of numbers is anything
		// but two, the normal is up.
		string[] names = words.Skip(1).Where(w => !float.TryParse(w, NumberStyles.Float, Invariant, out _)).ToArray();
		float[] normal = words.Skip(1).Where(w => float.TryParse(w, NumberStyles.Float, Invariant, out _)).Select(Number).ToArray();
		Collider first = names.Length > 1 ? ColliderOf(names[0]) : Player.Instance.collider;
		// With no name at all, the index is -1 and the exception is reported by Execute.
		Collider second = ColliderOf(names[names.Length - 1]);
		if (!touch) Physics.Leave(first, second);
		else Physics.Touch(first, second, normal.Length == 2 ? new Vector3(normal[0], normal[1], 0) : Vector3.up);
	}

	static string Quoted(string text) { return "text=\"" + text + "\""; }
	static string Painted(Color c) { return string.Format(Invariant, "color=({0:0.00}, {1:0.00}, {2:0.00}, {3:0.00})", c.r, c.g, c.b, c.a); }

	// show NAME: one object as the screen shows it, from the values that the scripts set.
	static string Describe(string name)
	{
		GameObject go = Named(name);
		// A crate's holder (named for `touch`, as Box.SetType renames the box) shows its box.
		Box box = go.GetComponents<Component>().Length == 1 ? go.GetComponentInChildren<Box>() : null;
		if (box != null) go = box.gameObject;
		List<string> parts = new List<string> { name, "shown=" + (go.activeInHierarchy ? "true" : "false"),
			"position=" + go.transform.position, "rotation=" + go.transform.eulerAngles, "scale=" + go.transform.localScale };
		// Each component adds at most one entry, from the first case that matches it; an animation
		// counts only while a clip is playing, and a sound only while it plays.
		foreach (Component c in go.GetComponents<Component>())
			switch (c)
			{
				case TextMesh t: parts.Add(Quoted(t.text)); break;
				case UILabel l: parts.Add(Quoted(l.text)); break;
				case Text t: parts.Add(Quoted(t.text)); break;
				case Light l: parts.Add(Painted(l.color)); break;
				case Image i: parts.Add(Painted(i.color)); break;
				case GUITexture g: parts.Add(Painted(g.color)); break;
				case Renderer r:
					parts.Add(Painted(r.material.color));
					if (r.material.mainTexture != null) parts.Add("texture=" + r.material.mainTexture.name);
					break;
				case UIProgressBar p: parts.Add(string.Format(Invariant, "value={0:0.00}", p.value)); break;
				case Collider k: parts.Add("collider=" + (k.enabled ? "on" : "off")); break;
				case Animation a when a.playing != null: parts.Add("clip=" + a.playing); break;
				case AudioSource s when s.isPlaying: parts.Add("sound=on"); break;
			}
		return string.Join(" ", parts);
	}

	public static string Status()
	{
		GameManager game = GameManager.Instance;
		// Scenes without a GameManager, such as Splash, report only their name.
		if (!game) return "scene=" + Application.loadedLevelName;
		Player hero = Player.Instance;
		GravityManager gravity = GravityManager.Instance;
		HUDManager hud = HUDManager.Instance;
		return string.Format(Invariant, "scene={0} level={1} game={2} hero={3} state={4} health={5:0.00} deaths={6} checkpoint={7} gravity={8} {9:0.0}G {10} time={11} award={12} bonuses={13}",
			Application.loadedLevelName, game.currentLevel?.number, game.GameState, hero.transform.position, hero.state, hero.health,
			hud.deaths, hero.i, gravity.state, gravity.level, gravity.gravity, hud.roundedTime, hud.awardState, hud.bonusCount);
	}
}
