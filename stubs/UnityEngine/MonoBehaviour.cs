// Stand-in for the Unity engine: MonoBehaviour (coroutines and Invoke; messages are sent by Host).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine now up to its first yield, then on the player loop.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Host.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Host.FindMethod(GetType(), methodName, -1);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = (IEnumerator)Host.Call(this, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
			return Host.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(Coroutine routine)
		{
			Host.StopCoroutines(this, c => c == routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Host.StopCoroutines(this, c => c.routine == routine);
		}

		public void StopCoroutine(string methodName)
		{
			Host.StopCoroutines(this, c => c.methodName == methodName && !c.invoke);
		}

		public void StopAllCoroutines()
		{
			Host.StopCoroutines(this, c => !c.invoke);
		}

		/// <summary>Calls the method by name after time seconds (scaled loop time).</summary>
		public void Invoke(string methodName, float time)
		{
			Coroutine c = Host.StartCoroutine(this, InvokeRoutine(methodName, time), methodName);
			if (c != null)
			{
				c.invoke = true;
			}
		}

		IEnumerator InvokeRoutine(string methodName, float time)
		{
			yield return new WaitForSeconds(time);
			MethodInfo m = Host.FindMethod(GetType(), methodName, 0);
			if (m == null)
			{
				Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
				yield break;
			}
			Host.Call(this, m, null);
		}

		public void CancelInvoke()
		{
			Host.StopCoroutines(this, c => c.invoke);
		}

		public void CancelInvoke(string methodName)
		{
			Host.StopCoroutines(this, c => c.invoke && c.methodName == methodName);
		}
	}
}
