// Stand-in for the Unity engine: MonoBehaviour (coroutines; messages are sent by Host).
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine now up to its first yield, then on the player loop.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Host.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Host.FindMethod(GetType(), methodName, -1);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = (IEnumerator)Host.Call(this, m, m.GetParameters().Length == 1 ? new object[] { null } : null);
			return Host.StartCoroutine(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			Host.StopCoroutines(this, c => c == routine);
		}

		public void StopAllCoroutines()
		{
			Host.StopCoroutines(this, c => true);
		}
	}
}
