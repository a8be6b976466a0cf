using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Table of furniture prefabs by type, loaded at each scene start.
/// </summary>
public static class FurnitureData
{
	private static Dictionary<Furniture.Type, GameObject> prefabs;

	public static void Init()
	{
		prefabs = new Dictionary<Furniture.Type, GameObject>();
		foreach (Furniture.Type type in Enum.GetValues(typeof(Furniture.Type)))
		{
			if (type != Furniture.Type.None)
			{
				prefabs[type] = Resources.Load<GameObject>("Prefab/Furniture/" + Converter.FurnitureStr(type));
			}
		}
	}

	public static GameObject GetPrefab(Furniture.Type type)
	{
		return prefabs[type];
	}
}
