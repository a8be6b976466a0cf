// Stand-in for the Unity engine: legacy Animation with placeholder clips; states advance with the loop's time.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		ClampForever = 8,
	}

	/// <summary>A clip the project does not ship is a placeholder: 1 s long at 60 fps.</summary>
	public sealed class AnimationClip : Object
	{
		public float frameRate { get; set; } = 60f;
		/// <summary>Seconds (read-only in Unity; settable here for the placeholder).</summary>
		public float length { get; set; } = 1f;
	}

	public sealed class AnimationState
	{
		internal AnimationState(string name, AnimationClip clip)
		{
			this.name = name;
			this.clip = clip;
		}

		public string name { get; set; }
		public AnimationClip clip { get; private set; }
		public bool enabled { get; set; }
		public float speed { get; set; } = 1f;
		/// <summary>Seconds into the clip.</summary>
		public float time { get; set; }
		/// <summary>Default: the Animation's wrap mode.</summary>
		public WrapMode wrapMode { get; set; }

		public float length
		{
			get { return clip.length; }
		}

		public float normalizedTime
		{
			get { return clip.length > 0f ? time / clip.length : 0f; }
			set { time = value * clip.length; }
		}
	}

	public sealed class Animation : Behaviour
	{
		AnimationClip _clip;
		readonly List<AnimationState> states = new List<AnimationState>();

		/// <summary>Default (as Once): a state stops at the end of its clip and rewinds.</summary>
		public WrapMode wrapMode { get; set; }

		/// <summary>The default clip; a placeholder named after the GameObject when none is set.</summary>
		public AnimationClip clip
		{
			get
			{
				if (_clip == null)
				{
					_clip = new AnimationClip();
					_clip.name = gameObject.name;
				}
				return _clip;
			}
			set { _clip = value; }
		}

		/// <summary>The state of that name; a placeholder clip is made for an unknown name.</summary>
		public AnimationState this[string name]
		{
			get { return GetState(name); }
		}

		public bool isPlaying
		{
			get { return states.Exists(s => s.enabled); }
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = states.Find(x => x.name == name);
			return s != null && s.enabled;
		}

		public bool Play()
		{
			return Play(clip.name);
		}

		/// <summary>Stops the other states and plays this one from its current time (a stopped state is rewound).</summary>
		public bool Play(string animation)
		{
			AnimationState state = GetState(animation);
			foreach (AnimationState s in states)
			{
				if (s != state)
				{
					Halt(s);
				}
			}
			state.enabled = true;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in states)
			{
				Halt(s);
			}
		}

		public void Stop(string name)
		{
			AnimationState s = states.Find(x => x.name == name);
			if (s != null)
			{
				Halt(s);
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState(newName, clip));
		}

		public int GetClipCount()
		{
			return states.Count;
		}

		AnimationState GetState(string name)
		{
			AnimationState state = states.Find(s => s.name == name);
			if (state == null)
			{
				AnimationClip c = clip;
				if (c.name != name)
				{
					c = new AnimationClip();
					c.name = name;
				}
				state = new AnimationState(name, c);
				states.Add(state);
			}
			return state;
		}

		static void Halt(AnimationState s)
		{
			s.enabled = false;
			s.time = 0f;
		}

		// Called by the player loop every frame.
		void Update()
		{
			float dt = Time.deltaTime;
			foreach (AnimationState s in states)
			{
				if (!s.enabled)
				{
					continue;
				}
				float length = s.length;
				s.time += dt * s.speed;
				WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				if (mode == WrapMode.Loop)
				{
					s.time = Mathf.Repeat(s.time, length);
				}
				else if (mode == WrapMode.ClampForever)
				{
					s.time = Mathf.Clamp(s.time, 0f, length);
				}
				else if ((s.speed > 0f && s.time >= length) || (s.speed < 0f && s.time <= 0f))
				{
					Halt(s);
				}
			}
		}
	}

	/// <summary>Mecanim stand-in: no controller; it records the state asked for and the parameters set.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public float speed { get; set; } = 1f;

		/// <summary>Stand-in only: the state last asked for by Play.</summary>
		public string playingState { get; private set; }

		/// <summary>Stand-in only: the normalized time Play was given.</summary>
		public float playingTime { get; private set; }

		public void Play(string stateName)
		{
			Play(stateName, -1, 0f);
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
			playingState = stateName;
			playingTime = normalizedTime;
		}

		public void SetTrigger(string name) { parameters[name] = true; }
		public void ResetTrigger(string name) { parameters.Remove(name); }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) ? (int)v : 0; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) ? (float)v : 0f; }
	}
}
