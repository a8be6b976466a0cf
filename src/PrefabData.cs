/*
 * Loads prefabs from Resources under "Prefab/" and keeps each in a cache keyed by its path. Each
 * getter asks Load for one fixed path, and Init empties the cache so later getters load again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Prefabs the game instantiates, loaded from Resources once per name.
/// </summary>
public static class PrefabData
{
	private static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

	public static void Init()
	{
		prefabs.Clear();
	}

	private static GameObject Load(string path)
	{
		GameObject prefab;
		// A path Resources can't find is stored as null too, so it is not looked up again until
		// Init.
		if (!prefabs.TryGetValue(path, out prefab))
		{
			prefab = Resources.Load<GameObject>("Prefab/" + path);
			prefabs[path] = prefab;
		}
		return prefab;
	}

	public static GameObject GetCharacter()
	{
		return Load("Character/Character");
	}

	public static GameObject GetCrepeSteam(Crepe.Mode mode)
	{
		// The path ends in the mode's enum name, so each mode has its own prefab.
		return Load("Crepe/Steam" + mode);
	}

	public static GameObject GetGaugeOutline()
	{
		return Load("Common/GaugeOutline");
	}

	public static GameObject GetGiftCrepe()
	{
		return Load("Crepe/GiftCrepe");
	}

	public static GameObject GetBusy()
	{
		return Load("UI/Busy");
	}

	public static GameObject GetOverText()
	{
		return Load("UI/OverText");
	}

	public static GameObject GetUIWagon()
	{
		return Load("UI/UIWagon");
	}

	public static GameObject UIMission()
	{
		return Load("UI/UIMission");
	}

	public static GameObject UIMissionPickup()
	{
		return Load("UI/UIMissionPickup");
	}

	public static GameObject UIMissionCondition()
	{
		return Load("UI/UIMissionCondition");
	}
}
