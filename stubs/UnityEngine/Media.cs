// Stand-in for Unity's animation, sound and drawing components (the art, sound and renderer are
// missing): plain data that the scripts set and read, and blank animation clips with a length that
// play over game time.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1, time;
		internal bool playing;
		public float length { get { return clip.length; } }
		public float normalizedTime { get { return length > 0 ? time / length : 0; } set { time = value * length; } }
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationClip clip;

		// Added by the host: the game's clips are missing art, so each is a blank clip of a length.
		public void AddClip(AnimationClip newClip, string newName)
		{
			newClip.name = newName;
			states[newName] = new AnimationState { name = newName, clip = newClip };
			if (clip == null) clip = newClip;
		}

		public AnimationState this[string name] { get { return states.TryGetValue(name, out AnimationState s) ? s : null; } }
		public bool isPlaying { get { return states.Values.Any(s => s.playing); } }
		public string playing { get { return states.Values.FirstOrDefault(s => s.playing)?.name; } }

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name)
		{
			if (!states.TryGetValue(name, out AnimationState s)) { Debug.Log("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
			foreach (AnimationState other in states.Values) other.playing = false;
			if (!s.playing) s.time = 0;
			s.playing = true;
			return true;
		}
		/// <summary>
		/// Unlike Unity, fadeLength is ignored and there is no blending: the named state starts at
		/// once, as Play does.
		/// </summary>
		public void CrossFade(string name, float fadeLength = 0.3f) { Play(name); }
		public void Stop() { foreach (AnimationState s in states.Values) { s.playing = false; s.time = 0; } }
		public void Rewind() { foreach (AnimationState s in states.Values) s.time = 0; }

		void Update()
		{
			foreach (AnimationState s in states.Values.Where(s => s.playing))
			{
				s.time += Time.deltaTime * s.speed;
				if (s.time >= s.length) s.playing = false;
			}
		}
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1, pitch = 1;
		public bool loop, mute;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// No sound is made, and isPlaying stays true until Stop is called, even for a clip that
		/// does not loop; in Unity it turns false when the clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public static class AudioListener
	{
		public static bool pause;
		public static float volume = 1;
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true, isPlaying;
		public float startSpeed, startSize, startLifetime;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		/// <summary>
		/// This is an empty body: in Unity, Clear removes the live particles.
		/// </summary>
		public void Clear() { }
	}

	public class Texture : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Color color = Color.white;
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { return textures.TryGetValue(propertyName, out Texture t) ? t : null; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1;
	}

	public class GUITexture : Behaviour
	{
		public Color color = Color.black;
		public Rect pixelInset;
		public Texture texture;
	}

	public class TextMesh : Component
	{
		public string text;
		public Color color = Color.white;
	}
}

namespace UnityEngine.UI
{
	public class Image : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : MonoBehaviour
	{
		public string text;
		public Color color = Color.white;
	}
}
