// Stand-in for the Unity engine's player loop (the engine is a host these machines lack): the life
// cycle in Unity's order, coroutines, Invoke, messages, scenes by name, and the static services
// the game scripts call (Time, Input, Screen, Application, Resources, Debug, LayerMask).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static string buildingScene;
		static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		static readonly HashSet<Behaviour> awoken = new HashSet<Behaviour>(), started = new HashSet<Behaviour>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static float fixedTime;

		// Scene name -> the code that builds it, as a scene file would (filled by the host).
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		public static readonly List<string> Errors = new List<string>();
		public static bool QuitRequested;
		public const float FrameTime = 1f / 30f;

		internal class Invocation { public MonoBehaviour owner; public string methodName; public float at; }

		// Destroys every object and forgets all state: a new start of the player.
		public static void Reset()
		{
			foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
			objects.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear(); loads.Clear();
			awoken.Clear(); started.Clear(); Errors.Clear();
			buildingScene = null; QuitRequested = false; fixedTime = 0;
			Time.time = 0; Time.deltaTime = FrameTime; Time.fixedDeltaTime = 0.02f;
			Application.loadedLevelName = null; Input.Clear(); Physics.Clear();
			AudioListener.pause = false; AudioListener.volume = 1;
		}

		public static IEnumerable<GameObject> Objects { get { return objects.Where(o => !o.destroyed); } }
		// A name may be a path, Parent/Child, as GameObject.Find takes one.
		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			return Objects.FirstOrDefault(o => OnPath(o.transform, path));
		}

		static bool OnPath(Transform t, string[] path)
		{
			for (int i = path.Length - 1; i >= 0; i--, t = t.parent)
				if (t == null || t.name != path[i]) return false;
			return true;
		}

		// Loads a scene at once, with the scenes that its Awake loads in turn.
		public static void LoadScene(string name)
		{
			QueueLoad(name, false);
			EndOfFrame();
		}

		// Builds a scene: every object of it is made before any Awake runs.
		static void Build(string name, bool additive)
		{
			if (!Scenes.TryGetValue(name, out Action build)) { Debug.Log("Scene '" + name + "' couldn't be loaded"); return; }
			if (!additive)
			{
				foreach (GameObject go in objects.ToArray()) if (!go.transform.root.gameObject.persistent) DestroyNow(go);
				Application.loadedLevelName = name;
			}
			Debug.Log("Loaded scene " + name + (additive ? " (additive)" : ""));
			int first = objects.Count;
			buildingScene = name;
			try { build(); } finally { buildingScene = null; }
			foreach (GameObject go in objects.Skip(first).ToArray()) if (go.transform.parent == null) AwakeTree(go);
		}

		internal static AsyncOperation QueueLoad(string name, bool additive)
		{
			AsyncOperation op = new AsyncOperation { scene = name, additive = additive };
			loads.Add(op);
			return op;
		}

		internal static void AwakeTree(GameObject go)
		{
			if (buildingScene != null || !go.activeInHierarchy) return;
			foreach (Component c in go.Live.ToArray()) Awake(c);
			foreach (Transform child in go.transform.children.ToArray()) AwakeTree(child.gameObject);
		}

		internal static void Awake(Component c)
		{
			if (c is Behaviour b && !b.destroyed && awoken.Add(b)) Run(b, "Awake", null, out _);
		}

		static IEnumerable<Behaviour> Behaviours()
		{
			return objects.ToArray().Where(o => !o.destroyed && o.activeInHierarchy)
				.SelectMany(o => o.Live.OfType<Behaviour>().ToArray());
		}

		// One frame: Start, fixed steps (FixedUpdate and physics), Update, coroutines and Invoke,
		// then the end of the frame (destroys and scene loads).
		public static void Step()
		{
			// Every frame here lasts exactly FrameTime, so time moves 1/30 s per Step, unlike
			// Unity, where deltaTime follows the real length of each frame.
			Time.deltaTime = FrameTime;
			Time.time += FrameTime;
			RunStarts();
			while (fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
			{
				fixedTime += Time.fixedDeltaTime;
				float frameDelta = Time.deltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (Behaviour b in Behaviours()) if (b.isActiveAndEnabled && started.Contains(b)) Run(b, "FixedUpdate", null, out _);
				Physics.Step(Time.fixedDeltaTime);
				ResumeCoroutines(true);
				Time.deltaTime = frameDelta;
			}
			foreach (Behaviour b in Behaviours()) if (b.isActiveAndEnabled && started.Contains(b)) Run(b, "Update", null, out _);
			ResumeCoroutines(false);
			foreach (Invocation inv in invokes.Where(i => i.at <= Time.time + 1e-5f).ToArray())
			{
				invokes.Remove(inv);
				if (inv.owner) Run(inv.owner, inv.methodName, null, out _);
			}
			EndOfFrame();
			Input.EndFrame();
		}

		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds - 1e-4f && !QuitRequested; t += FrameTime) Step();
		}

		static void RunStarts()
		{
			foreach (Behaviour b in Behaviours())
				if (b.isActiveAndEnabled && awoken.Contains(b) && started.Add(b))
				{
					object r = Run(b, "Start", null, out _);
					if (r is IEnumerator e && b is MonoBehaviour mb) StartCoroutine(mb, e, null);
				}
		}

		static void EndOfFrame()
		{
			while (destroyQueue.Count > 0 || loads.Any(l => !l.isDone))
			{
				foreach (Object o in destroyQueue.ToArray()) { destroyQueue.Remove(o); DestroyNow(o); }
				AsyncOperation load = loads.FirstOrDefault(l => !l.isDone);
				if (load != null)
				{
					load.isDone = true;
					load.progress = 1f;
					loads.Remove(load);
					Build(load.scene, load.additive);
				}
			}
		}

		/// <summary>
		/// Objects are removed with no OnDisable or OnDestroy call here, unlike Unity, which sends
		/// those messages to a destroyed object's scripts.
		/// </summary>
		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			o.destroyed = true;
			if (o is GameObject go)
			{
				foreach (Component c in go.components) c.destroyed = true;
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				objects.Remove(go);
			}
			else if (o is Component c) c.gameObject.components.Remove(c);
			coroutines.RemoveAll(co => co.owner.destroyed);
		}

		// Messages: methods named in strings are found along the base classes, public or not.
		internal static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			return methods[(type, name)] = m;
		}

		internal static object Call(Component target, string name, object value, out bool found)
		{
			MethodInfo m = Method(target.GetType(), name);
			found = m != null;
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 0) return m.Invoke(target, null);
			Type type = ps[0].ParameterType;
			if (value == null && type.IsValueType) value = Activator.CreateInstance(type);
			else if (value is IConvertible && !type.IsInstanceOfType(value)) value = Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
			return m.Invoke(target, new[] { value });
		}

		// Calls a method the way the engine does: an exception is logged and play goes on.
		internal static object Run(Component target, string name, object value, out bool found)
		{
			try { return Call(target, name, value, out found); }
			catch (TargetInvocationException e) { found = true; Fail(e.InnerException); return null; }
		}

		internal static void Fail(Exception e)
		{
			Errors.Add(e.ToString());
			Debug.Log("Exception: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			if (!go.activeInHierarchy) return false;
			bool any = false;
			foreach (MonoBehaviour mb in go.Live.OfType<MonoBehaviour>().ToArray())
			{
				object r = Run(mb, name, value, out bool found);
				any |= found;
				if (r is IEnumerator e) StartCoroutine(mb, e, name);
			}
			return any;
		}

		// Coroutines run to their first yield at once, then resume as their yield asks.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			if (routine == null) return c;
			if (!owner.gameObject.activeInHierarchy) { Debug.Log("Coroutine couldn't be started because " + owner.name + " is inactive"); c.done = true; return c; }
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Fail(e); more = false; }
			if (!more) { c.done = true; coroutines.Remove(c); return; }
			object y = c.routine.Current;
			c.wait = y;
			c.resumeAt = y is WaitForSeconds w ? Time.time + w.seconds : 0;
			c.since = Time.time;
		}

		static void ResumeCoroutines(bool fixedStep)
		{
			coroutines.RemoveAll(c => !c.owner || !c.owner.gameObject.activeInHierarchy);
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!coroutines.Contains(c)) continue;
				bool ready;
				if (c.wait is WaitForFixedUpdate) ready = fixedStep;
				else if (fixedStep) ready = false;
				else if (c.wait is WaitForSeconds) ready = Time.time + 1e-5f >= c.resumeAt;
				else if (c.wait is Coroutine inner) ready = inner.done;
				else if (c.wait is AsyncOperation op) ready = op.isDone;
				else ready = c.since < Time.time;
				if (ready) Advance(c);
			}
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal object wait;
		internal float resumeAt, since;
		internal bool done;
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate { }

	public class AsyncOperation
	{
		internal string scene;
		internal bool additive;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; } = Engine.FrameTime;
		public static float fixedDeltaTime { get; set; } = 0.02f;
	}

	/// <summary>
	/// Only these keys exist, and their numeric values differ from those of Unity's KeyCode.
	/// </summary>
	public enum KeyCode { None, Space, A, D, S, W, UpArrow, DownArrow, LeftArrow, RightArrow, Escape }

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		public static Vector3 acceleration { get; set; }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

		// Set by the host from the user's input.
		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed && held.Add(key)) down.Add(key);
			if (!pressed && held.Remove(key)) up.Add(key);
		}
		internal static void EndFrame() { down.Clear(); up.Clear(); }
		internal static void Clear() { held.Clear(); EndFrame(); acceleration = Vector3.zero; }
	}

	public enum SleepTimeout { NeverSleep = -1, SystemSetting = -2 }

	public static class Screen
	{
		/// <summary>
		/// The screen is fixed at 1280 by 720 at 96 dpi here, unlike Unity, which reports the real
		/// display.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static float dpi { get { return 96; } }
		public static SleepTimeout sleepTimeout { get; set; }
	}

	public enum RuntimePlatform { LinuxPlayer, WindowsPlayer, Android, IPhonePlayer }

	public static class Application
	{
		/// <summary>
		/// Both paths default to the working folder and can be set by the host, unlike Unity, where
		/// they are read-only and point at the player's own folders.
		/// </summary>
		public static string persistentDataPath { get; set; } = ".";
		public static string dataPath { get; set; } = ".";
		/// <summary>
		/// The platform is always a Linux desktop player and never mobile, unlike Unity, which
		/// reports the machine the player runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isMobilePlatform { get { return false; } }
		public static int targetFrameRate { get; set; }
		public static string loadedLevelName { get; internal set; }

		// Loads are done at the end of the frame.
		public static void LoadLevel(string name) { Engine.QueueLoad(name, false); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.QueueLoad(name, false); }
		public static void LoadLevelAdditive(string name) { Engine.QueueLoad(name, true); }
		public static void Quit() { Engine.QuitRequested = true; Debug.Log("Application.Quit"); }
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string text) { this.text = text; }
	}

	public static class Resources
	{
		// Reads a text asset from dataPath/Resources, with any extension.
		public static Object Load(string path)
		{
			// Only text assets are found, read from disk at each call; the first file whose name
			// matches with any extension is taken, and a missing folder or file gives null. Unity
			// instead loads any asset type built into the player from its Resources folders.
			string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
		}
	}

	public static class Debug
	{
		public static event Action<string> Logged;
		public static void Log(object message)
		{
			string text = message?.ToString() ?? "Null";
			if (Logged != null) Logged(text); else Console.WriteLine(text);
		}
	}

	public struct LayerMask
	{
		/// <summary>
		/// Layer names are fixed in this table, unlike Unity, which reads them from the project's
		/// settings.
		/// </summary>
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Player", "Ground", "Box", "Platform", "Spikes", "Cockroach", "Rock", "FireHole", "Minecart", "MinecartTrack", "Valve" };
		public static int NameToLayer(string name) { return Array.IndexOf(names, name); }
		public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] : ""; }
	}
}
