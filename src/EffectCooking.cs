using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The crepe handed from a worker to a customer in the cooking field.
/// </summary>
public class EffectCooking : MonoBehaviour
{
	public void Init(Vector2 from, Vector2 to, FieldCooking.WorkerInfo worker, UnityAction finished)
	{
		throw new NotImplementedException();
	}
}
