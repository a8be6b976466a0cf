// Stand-in for the Unity engine: legacy Animation with placeholder clips; states advance with the loop's time.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A clip the project does not ship is a placeholder: 1 s long at 60 fps.</summary>
	public sealed class AnimationClip : Object
	{
		public float frameRate { get; } = 60f;
		/// <summary>Seconds.</summary>
		public float length { get; } = 1f;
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
				if ((s.speed > 0f && s.time >= length) || (s.speed < 0f && s.time <= 0f))
				{
					Halt(s);
				}
			}
		}
	}

	/// <summary>Mecanim stand-in: no controller; Play shows nothing.</summary>
	public class Animator : Behaviour
	{
		public float speed { get; set; } = 1f;

		public void Play(string stateName)
		{
		}
	}
}
