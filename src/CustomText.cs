using UnityEngine;

/// <summary>
/// A text drawn with sprites. The stand-in keeps the string only; nothing is rendered.
/// </summary>
public class CustomText : MonoBehaviour
{
	public string text { get; private set; } = string.Empty;

	public void Init()
	{
		text = string.Empty;
	}

	public void SetText(string text)
	{
		this.text = text;
	}
}
