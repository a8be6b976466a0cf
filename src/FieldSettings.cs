using UnityEngine;

/// <summary>
/// The settings field; detail is the open settings page, if any.
/// </summary>
public class FieldSettings : Field
{
	public GameObject detail;

	/// <summary>Closes the open settings page.</summary>
	public void PushedClosed()
	{
		Destroy(detail);
		detail = null;
	}
}
