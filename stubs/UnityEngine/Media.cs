// Stands in for UnityEngine.AudioSource/AudioClip, ParticleSystem, Animator and Animation: no sound or picture, only the state the scripts read.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class AudioClip : Object
	{
		public float length { get; set; }
	}

	/// <summary>Plays for the clip's length (over pitch) unless looping; with no clip (missing art) it plays until stopped.</summary>
	public partial class AudioSource : Behaviour
	{
		float start = -1f;
		bool paused;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;

		public bool isPlaying
		{
			get
			{
				if (start < 0f || paused)
				{
					return false;
				}
				float now = Time.realtimeSinceStartup;
				return now >= start && (clip == null || loop || (now - start) * Mathf.Abs(pitch) < clip.length);
			}
		}

		public void Play() { start = Time.realtimeSinceStartup; paused = false; }
		public void PlayDelayed(float delay) { start = Time.realtimeSinceStartup + delay; paused = false; }
		public void Stop() { start = -1f; paused = false; }

		public void Pause() { paused = isPlaying; }
	}

	/// <summary>Plays for duration + startLifetime of game time unless looping (Unity's defaults: 5 s, 5 s, looping).</summary>
	public partial class ParticleSystem : Component
	{
		float start = -1f;

		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public float startLifetime { get; set; } = 5f;

		public float time
		{
			get { return start < 0f ? 0f : loop ? (Time.time - start) % duration : Mathf.Min(Time.time - start, duration); }
			set { start = Time.time - value; }
		}

		public bool isPlaying { get { return start >= 0f && (loop || Time.time - start < duration + startLifetime); } }

		public void Play() { start = Time.time; }
		public void Stop() { start = -1f; }
		public void Clear() { }
	}

	/// <summary>Keeps its parameters; there are no states to run.</summary>
	public partial class Animator : Behaviour
	{
		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();

		public static int StringToHash(string name)
		{
			int hash = 17;
			foreach (char c in name) hash = hash * 31 + c;
			return hash;
		}

		public void SetTrigger(string name) { parameters[StringToHash(name)] = true; }
		public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { parameters[id] = value; }
	}

	public partial class Animation : Behaviour
	{
	}
}
