using UnityEngine;

/// <summary>
/// Base of everything placed in a territory (characters, furniture): its facing and what it is.
/// </summary>
public class Entity : MonoBehaviour
{
	public enum Dir
	{
		Down,
		Left,
		Up,
		Right,
	}

	public enum Usage
	{
		Character,
		Furniture,
	}

	public Usage usage;
	public Dir dir = Dir.Down;
}
