// Stand-in for the Unity engine: Coroutine and the yield instructions (run by Host's player loop).
using System.Collections;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal object waitFor;    // what the last yield returned
		internal float waitUntil;   // WaitForSeconds: Time.time to resume at
		internal int waitFrame;     // frame of the last yield: resume in a later frame

		internal Coroutine()
		{
		}
	}

	/// <summary>Waits the given seconds of loop time.</summary>
	public sealed class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
