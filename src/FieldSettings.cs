using System;
using UnityEngine;

/// <summary>
/// The settings field; detail is the open settings page, if any.
/// </summary>
public class FieldSettings : Field
{
	public GameObject detail;

	public void PushedClosed()
	{
		throw new NotImplementedException();
	}
}
