// Stands in for the Unity engine (not Unity's code): cameras, renderers, animators, particles and
// audio kept as plain data, with no rendering. Audio prints "audio: <clip name>" when a clip starts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
	}

	public class Canvas : Behaviour
	{
	}

	public class Sprite : Object
	{
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Color color = Color.white;

		public Material(Shader shader) { }
	}

	public class Renderer : Component
	{
		public Material material;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
		public Sprite sprite;
		public string sortingLayerName = "Default";
	}

	/// <summary>Keeps the parameters it is given.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float value; floats.TryGetValue(name, out value); return value; }
		public void SetBool(string name, bool value) { bools[name] = value; }
	}

	/// <summary>Plays for its duration of game time.</summary>
	public class ParticleSystem : Component
	{
		public float duration = 1f;
		float stopTime = float.MinValue;

		public bool isPlaying { get { return Time.time < stopTime; } }

		public void Play() { stopTime = Time.time + duration; }
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;

		public void Play()
		{
			if (clip != null) Console.WriteLine("audio: " + clip.name);
		}

		public void Stop() { }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			Console.WriteLine("audio: " + clip.name);
		}
	}
}
