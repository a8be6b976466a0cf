// Stand-in for the Unity engine: audio sources keep their play state and position in the clip; no sound is output.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A clip the project does not ship is a placeholder 1 s long.</summary>
	public sealed class AudioClip : Object
	{
		/// <summary>Seconds.</summary>
		public float length { get; } = 1f;
	}

	public sealed class AudioSource : Behaviour
	{
		bool playing;
		bool paused;
		readonly List<float> one_shots = new List<float>();  // seconds left of each one-shot

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		/// <summary>Seconds into the clip.</summary>
		public float time { get; set; }

		/// <summary>True while the clip or a one-shot plays (not while paused).</summary>
		public bool isPlaying
		{
			get { return (playing && !paused) || one_shots.Count > 0; }
		}

		/// <summary>Plays the clip from the start.</summary>
		public void Play()
		{
			if (clip == null)
			{
				return;
			}
			playing = true;
			paused = false;
			time = 0f;
		}

		public void Stop()
		{
			playing = false;
			paused = false;
			time = 0f;
			one_shots.Clear();
		}

		public void Pause()
		{
			paused = true;
		}

		public void UnPause()
		{
			paused = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
			if (clip != null)
			{
				one_shots.Add(clip.length);
			}
		}

		// Called by the player loop every frame.
		void Update()
		{
			float dt = Time.deltaTime;
			if (paused)
			{
				return;
			}
			for (int i = one_shots.Count - 1; i >= 0; i--)
			{
				one_shots[i] -= dt;
				if (one_shots[i] <= 0f)
				{
					one_shots.RemoveAt(i);
				}
			}
			if (!playing)
			{
				return;
			}
			if (clip == null)
			{
				Stop();
				return;
			}
			time += dt;
			if (time >= clip.length)
			{
				if (loop)
				{
					time = Mathf.Repeat(time, clip.length);
				}
				else
				{
					playing = false;
					time = 0f;
				}
			}
		}
	}
}
