// Stand-in for the Unity engine: UnityEngine.Events delegates and events.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { calls.Add(call); }

		/// <summary>Calls the listeners present when it starts, in order.</summary>
		public void Invoke()
		{
			foreach (UnityAction call in calls.ToArray())
			{
				call();
			}
		}
	}
}
