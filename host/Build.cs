// What a scene file holds in the engine: objects, their components and the inspector fields.
using System.Linq;
using UnityEngine;

public static class Build
{
	// A new object under parent (or at the root), placed at a world position, on a layer.
	public static GameObject Obj(string name, GameObject parent = null, Vector3? position = null, string layer = null, string tag = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		if (position.HasValue) go.transform.position = position.Value;
		if (layer != null) go.layer = LayerMask.NameToLayer(layer);
		if (tag != null) go.tag = tag;
		go.SetActive(active);
		return go;
	}

	// A new object holding one component.
	public static T Add<T>(string name, GameObject parent = null, Vector3? position = null, string layer = null, string tag = null) where T : Component
	{
		return Obj(name, parent, position, layer, tag).AddComponent<T>();
	}

	// Blank animation clips, named "Clip" (one second) or "Clip=length".
	public static Animation Clips(GameObject go, params string[] clips)
	{
		Animation animation = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		foreach (string clip in clips)
		{
			string[] parts = clip.Split('=');
			animation.AddClip(new AnimationClip { length = parts.Length > 1 ? float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture) : 1f }, parts[0]);
		}
		return animation;
	}

	public static Animation Clips(string name, GameObject parent, params string[] clips) { return Clips(Obj(name, parent), clips); }

	public static AudioSource Sound(string name, GameObject parent) { return Add<AudioSource>(name, parent); }

	public static Texture Tex(string name) { return new Texture { name = name }; }

	public static BoxCollider Box(GameObject go, bool trigger = false)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = trigger;
		return box;
	}

	public static Rigidbody Body(GameObject go, bool kinematic = false)
	{
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.isKinematic = kinematic;
		return body;
	}

	public static TextMesh Label(string name, GameObject parent) { return Add<TextMesh>(name, parent); }

	public static GameObject[] Many(string name, int count, GameObject parent, bool active = true)
	{
		return Enumerable.Range(1, count).Select(i => Obj(name + i, parent, active: active)).ToArray();
	}
}
