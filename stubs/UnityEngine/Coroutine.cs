// Stand-in for the Unity engine: Coroutine and the yield instructions (run by Host's player loop).
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool invoke;  // made by MonoBehaviour.Invoke
		internal bool done;
		internal object waitFor;    // what the last yield returned
		internal float waitUntil;   // WaitForSeconds: Time.time to resume at
		internal int waitFrame;     // frame of the last yield: resume in a later frame

		internal Coroutine()
		{
		}
	}

	/// <summary>Waits the given seconds of scaled loop time.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>Resumes at the end of the frame, after LateUpdate.</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
