using System;
using UnityEngine;

/// <summary>
/// The materials sprites are drawn with (lit, unlit, UI, outlined), one per type.
/// </summary>
public static class MaterialData
{
	public enum Type
	{
		Character,
		CharacterNoLighting,
		UI,
		UIOutline,
		UIOutlineRed,
	}

	private static Material[] materials;

	/// <summary>
	/// Loads one material per type.
	/// </summary>
	public static void Init()
	{
		var types = (Type[])Enum.GetValues(typeof(Type));
		materials = new Material[types.Length];
		foreach (var type in types)
		{
			materials[(int)type] = Resources.Load<Material>("Material/" + type);
		}
	}

	public static void SetMaterial(Type type, SpriteRenderer sr)
	{
		sr.sharedMaterial = materials[(int)type];
	}
}
