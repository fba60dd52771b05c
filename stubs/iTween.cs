// Stand-in for iTween (a free Unity tweening script no registry serves): only the calls the game scripts make.
using System;
using System.Collections;
using System.Globalization;
using System.Runtime.CompilerServices;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutQuad, easeInOutQuad, easeOutExpo, easeOutBounce, easeOutElastic }

	enum Kind { Move, Rotate, Scale }
	static readonly string[] valueKey = { "position", "rotation", "scale" };
	// At most one running tween per object and kind; a new one replaces the old.
	static readonly ConditionalWeakTable<GameObject, iTween[]> running = new ConditionalWeakTable<GameObject, iTween[]>();

	GameObject owner;
	Kind kind;
	Hashtable args;
	bool local, started, stopped;
	float time, elapsed;
	EaseType ease;
	Vector3 from, to;

	public static Hashtable Hash(params object[] args)
	{
		if (args.Length % 2 != 0) throw new ArgumentException("iTween.Hash needs key, value pairs");
		Hashtable h = new Hashtable(args.Length / 2);
		for (int i = 0; i < args.Length; i += 2) h.Add(args[i], args[i + 1]);
		return h;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }
	public static void MoveUpdate(GameObject target, Hashtable args) { StepToward(target, Clean(args), Kind.Move); }
	public static void RotateUpdate(GameObject target, Hashtable args) { StepToward(target, Clean(args), Kind.Rotate); }

	// As iTween's *Update: Mathf.SmoothDamp(Angle) from rest each call, smooth time = 5% of "time" (default 1).
	static void StepToward(GameObject go, Hashtable a, Kind kind)
	{
		bool local = Bool(a, "islocal");
		Vector3 cur = Get(go.transform, kind, local), target = Target(a, kind, cur);
		float smooth = Float(a, "time", 1f) * 0.05f, f = 1f;
		if (smooth > 0f) { float x = 2f * Time.deltaTime / Math.Max(0.0001f, smooth); f = 1f - (1f + x) / (1f + x + 0.48f * x * x + 0.235f * x * x * x); }
		Set(go.transform, kind, local, Mix(cur, target, f));
	}

	static void Launch(GameObject go, Hashtable args, Kind kind)
	{
		Hashtable a = Clean(args);
		iTween[] slots = running.GetValue(go, _ => new iTween[3]);
		if (slots[(int)kind] != null) slots[(int)kind].Stop();
		// Only time, islocal, easetype and the value keys are read; keys that the real iTween
		// honors, such as delay, oncomplete or looptype, are ignored here.
		float time = Float(a, "time", 1f);
		bool local = Bool(a, "islocal");
		if (time <= 0f) { Set(go.transform, kind, local, Target(a, kind, Get(go.transform, kind, local))); return; }
		iTween tw = go.AddComponent<iTween>();
		tw.owner = go; tw.kind = kind; tw.args = a; tw.time = time; tw.local = local; tw.ease = Ease(a);
		slots[(int)kind] = tw;
	}

	void Update()
	{
		if (stopped) return;
		Transform t = owner.transform;
		// Like iTween's Start, the start and target values are read when the tween begins running.
		if (!started) { started = true; from = Get(t, kind, local); to = Target(args, kind, from); }
		elapsed += Time.deltaTime;
		if (elapsed >= time) { Set(t, kind, local, to); Stop(); }
		else Set(t, kind, local, Mix(from, to, Curve(ease, elapsed / time)));
	}

	void Stop()
	{
		stopped = true;
		iTween[] s;
		if (running.TryGetValue(owner, out s) && s[(int)kind] == this) s[(int)kind] = null;
		Destroy(this);
	}

	static Vector3 Target(Hashtable a, Kind kind, Vector3 cur)
	{
		object v = a[valueKey[(int)kind]];
		Vector3 to = cur;
		// Real iTween also takes a Transform as the value, but here anything other than a Vector3
		// is ignored and only the x, y and z keys count.
		if (v is Vector3) to = (Vector3)v;
		else
		{
			if (a.Contains("x")) to.x = Float(a, "x", 0f);
			if (a.Contains("y")) to.y = Float(a, "y", 0f);
			if (a.Contains("z")) to.z = Float(a, "z", 0f);
		}
		// Rotations go the shortest way round.
		if (kind == Kind.Rotate) to = new Vector3(cur.x + DeltaAngle(cur.x, to.x), cur.y + DeltaAngle(cur.y, to.y), cur.z + DeltaAngle(cur.z, to.z));
		return to;
	}

	static Vector3 Get(Transform t, Kind k, bool local)
	{
		if (k == Kind.Move) return local ? t.localPosition : t.position;
		if (k == Kind.Rotate) return local ? t.localEulerAngles : t.eulerAngles;
		return t.localScale;
	}

	static void Set(Transform t, Kind k, bool local, Vector3 v)
	{
		if (k == Kind.Move) { if (local) t.localPosition = v; else t.position = v; }
		else if (k == Kind.Rotate) { if (local) t.localEulerAngles = v; else t.eulerAngles = v; }
		else t.localScale = v;
	}

	static float Curve(EaseType e, float t)
	{
		switch (e)
		{
			case EaseType.linear: return t;
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : -0.5f * ((2f * t - 1f) * (2f * t - 3f) - 1f);
			case EaseType.easeOutExpo: return 1f - (float)Math.Pow(2, -10 * t);
			case EaseType.easeOutElastic: return t <= 0f ? 0f : t >= 1f ? 1f : (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * 2 * Math.PI / 0.3)) + 1f;
			case EaseType.easeOutBounce:
				if (t < 1f / 2.75f) return 7.5625f * t * t;
				if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
				if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
				t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
			default: return t * (2f - t);
		}
	}

	// iTween's default ease is easeOutExpo; an unknown name falls back to easeOutQuad.
	static EaseType Ease(Hashtable a)
	{
		object e = a["easetype"];
		EaseType r;
		if (e is EaseType) return (EaseType)e;
		if (e is string && Enum.TryParse((string)e, true, out r)) return r;
		return e == null ? EaseType.easeOutExpo : EaseType.easeOutQuad;
	}

	static Hashtable Clean(Hashtable args)
	{
		Hashtable h = new Hashtable();
		if (args != null) foreach (DictionaryEntry e in args) h[e.Key.ToString().ToLowerInvariant()] = e.Value;
		return h;
	}

	static float Float(Hashtable a, string k, float d) { object v = a[k]; return v == null ? d : Convert.ToSingle(v, CultureInfo.InvariantCulture); }
	static bool Bool(Hashtable a, string k) { object v = a[k]; return v != null && Convert.ToBoolean(v, CultureInfo.InvariantCulture); }
	static float DeltaAngle(float a, float b) { float d = (b - a) % 360f; if (d < 0f) d += 360f; if (d > 180f) d -= 360f; return d; }
	static Vector3 Mix(Vector3 a, Vector3 b, float f) { return new Vector3(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f, a.z + (b.z - a.z) * f); }
}
