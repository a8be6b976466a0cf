using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A one-shot effect; Coin flies coins from a point to the coin UI.
/// </summary>
public class Effect : MonoBehaviour
{
	private List<UnityAction> finish_callbacks = new List<UnityAction>();

	public static Effect Coin(int coin, int experience, Vector2 pos, UICoin target, Color color)
	{
		throw new NotImplementedException();
	}

	public void SetLayer(int layer)
	{
		gameObject.layer = layer;
		foreach (Transform child in GetComponentsInChildren<Transform>())
		{
			child.gameObject.layer = layer;
		}
	}

	public void SetOrderInLayer(int order)
	{
		Utils.SetOrderInLayer(gameObject, order);
	}

	/// <summary>
	/// Called once when the effect ends.
	/// </summary>
	public void AddFinishCallback(UnityAction callback)
	{
		finish_callbacks.Add(callback);
	}
}
