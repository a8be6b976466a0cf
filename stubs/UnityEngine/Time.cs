// Stand-in for the Unity engine: the loop's clock (advanced by Host.Step).
namespace UnityEngine
{
	public static class Time
	{
		static float _timeScale = 1f;

		/// <summary>Scaled seconds of the current frame.</summary>
		public static float deltaTime { get; private set; }
		/// <summary>Scaled seconds since the start.</summary>
		public static float time { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		/// <summary>The loop's unscaled seconds since the start (simulated, not the wall clock).</summary>
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		public static float timeScale
		{
			get { return _timeScale; }
			set { _timeScale = value < 0f ? 0f : value; }
		}

		/// <summary>Stand-in only: back to the start (time 0, frame 0, scale 1).</summary>
		public static void Reset()
		{
			deltaTime = 0f;
			time = 0f;
			unscaledDeltaTime = 0f;
			unscaledTime = 0f;
			realtimeSinceStartup = 0f;
			frameCount = 0;
			_timeScale = 1f;
		}

		/// <summary>Stand-in only: starts a frame of dt unscaled seconds.</summary>
		public static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			deltaTime = dt * _timeScale;
			time += deltaTime;
			unscaledTime += dt;
			realtimeSinceStartup += dt;
			frameCount++;
		}
	}
}
