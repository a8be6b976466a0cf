// Stand-in for the Unity engine: the loop's clock (advanced by Host.Step).
namespace UnityEngine
{
	public static class Time
	{
		/// <summary>Seconds of the current frame.</summary>
		public static float deltaTime { get; private set; }
		/// <summary>Seconds since the start.</summary>
		public static float time { get; private set; }
		public static int frameCount { get; private set; }

		/// <summary>Stand-in only: back to the start (time 0, frame 0).</summary>
		public static void Reset()
		{
			deltaTime = 0f;
			time = 0f;
			frameCount = 0;
		}

		/// <summary>Stand-in only: starts a frame of dt seconds.</summary>
		public static void Advance(float dt)
		{
			deltaTime = dt;
			time += deltaTime;
			frameCount++;
		}
	}
}
