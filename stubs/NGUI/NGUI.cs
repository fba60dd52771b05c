// Stand-in for NGUI (outside UI code no registry serves): only the members the game scripts call.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class UIPanel : MonoBehaviour {}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }
}

public class UILabel : MonoBehaviour
{
	string mText = "";
	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	float mValue = 1f;

	// As NGUI: clamped to 0..1; onChange runs only when the stored value changes.
	public float value
	{
		get { return mValue; }
		set
		{
			float v = value < 0f ? 0f : value > 1f ? 1f : value;
			if (mValue == v) return;
			mValue = v;
			UIProgressBar before = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = before; }
		}
	}
}

public class UIScrollBar : UIProgressBar {}

public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;

	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

	// The method is found as the engine finds a message's, along the base classes.
	public bool Execute()
	{
		if (target == null || string.IsNullOrEmpty(methodName)) return false;
		bool found;
		try { Engine.Call(target, methodName, null, out found); }
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
		if (!found) Debug.Log("EventDelegate: could not find method '" + methodName + "' on " + target.GetType());
		return found;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; i++) if (list[i] != null) list[i].Execute();
	}
}
