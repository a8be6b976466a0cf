using System;
using UnityEngine;

/// <summary>
/// The wagon's trash can.
/// </summary>
public class Trash : MonoBehaviour
{
	public void Init(int order, bool enabled)
	{
		throw new NotImplementedException();
	}
}
