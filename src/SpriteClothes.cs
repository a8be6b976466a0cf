using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sprites of the dogs' clothes, loaded from Resources once per name.
/// </summary>
public static class SpriteClothes
{
	private static Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

	public static void Init()
	{
		sprites.Clear();
	}

	public static Sprite Get(string name)
	{
		Sprite sprite;
		if (!sprites.TryGetValue(name, out sprite))
		{
			sprite = Resources.Load<Sprite>("Sprite/Clothes/" + name);
			sprites[name] = sprite;
		}
		return sprite;
	}
}
