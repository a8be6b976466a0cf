using System;
using UnityEngine;

/// <summary>
/// A speech balloon over a character.
/// </summary>
public class Speech : MonoBehaviour
{
	public enum TextPattern
	{
		SEE_YOU,
		SEE_YOU2,
		SEE_YOU2_JA,
		THANK_YOU,
		DELIVERY,
	}

	/// <summary>
	/// Sorts the balloon's renderers from <paramref name="order"/> on; returns the next free order.
	/// </summary>
	public int SetOrderInLayer(int order)
	{
		throw new NotImplementedException();
	}
}
