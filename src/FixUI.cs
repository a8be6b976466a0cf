using UnityEngine;

/// <summary>
/// Fits the UI to the device's screen.
/// </summary>
public class FixUI : MonoBehaviour
{
	/// <summary>The stand-in's screen has one fixed size the UI is laid out for: nothing to fit.</summary>
	public void Init()
	{
	}
}
