using System;
using UnityEngine;

/// <summary>
/// A vertically scrolled list; root holds the groups and their contents.
/// </summary>
public class Scroller : MonoBehaviour
{
	public Transform root;

	public void Init(int[] item_max, string group_prefix, string contents_prefix)
	{
		throw new NotImplementedException();
	}

	public void SetContents(ScrollData data)
	{
		throw new NotImplementedException();
	}

	/// <summary>Whether the list follows the pointer.</summary>
	public void SetEnabled(bool enabled)
	{
		this.enabled = enabled;
	}
}
