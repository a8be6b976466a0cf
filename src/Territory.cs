using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An area of a scene or field (the wagon, the outside, a jobs area, ...): it holds the
/// characters and furniture in it and its route.
/// </summary>
public class Territory : MonoBehaviour
{
	/// <summary>
	/// Manager.territory_set is indexed by this value: every value stays below 33.
	/// </summary>
	public enum Type
	{
		Wagon,
		WagonWindow,
		WagonUpper,
		WagonCooking,
		Outside,
		Carry,
		LightLower,
		LightUpper,
		VillaHouse,
		VillaHouseFront,
		Background,
		Frame,
		FieldOutside,
	}

	/// <summary>Drawing order: territories are sorted by id.</summary>
	public int id;
	public Type type;
	public List<Character> characters = new List<Character>();
	public List<Furniture> furnitures = new List<Furniture>();
	protected Manager m;
	private List<SpriteRenderer> bgs = new List<SpriteRenderer>();

	public virtual void Init(Manager m)
	{
		this.m = m;
	}

	public void AddCharacter(Character character)
	{
		if (!characters.Contains(character))
		{
			characters.Add(character);
		}
	}

	public void RemoveCharacter(Character character)
	{
		characters.Remove(character);
	}

	public void AddFurniture(Furniture furniture)
	{
		if (!furnitures.Contains(furniture))
		{
			furnitures.Add(furniture);
		}
	}

	public void RemoveFurniture(Furniture furniture)
	{
		furnitures.Remove(furniture);
	}

	/// <summary>
	/// The territory's background ("Bg").
	/// </summary>
	public GameObject GetBg()
	{
		return transform.Find("Bg").gameObject;
	}

	/// <summary>
	/// Adds a renderer drawn as part of the background.
	/// </summary>
	public void AddBg(SpriteRenderer sr)
	{
		bgs.Add(sr);
	}

	// ---- later issue: routes, drawing order, placement ----

	public void SpredRoute()
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Gives sorting orders from <paramref name="order"/> on; returns the next free one.
	/// </summary>
	public int SetOrderInLayer(int order)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Sorting drawn right after <paramref name="territory"/>; returns the next free order.
	/// </summary>
	public int SetPostOrderInLayer(Territory territory, int order)
	{
		throw new NotImplementedException();
	}

	public Utils.Corner OutlineTerritory()
	{
		throw new NotImplementedException();
	}

	public bool IsAvailable(Character character, Utils.Corner corner)
	{
		throw new NotImplementedException();
	}

	public Furniture OverlapFurniture(Utils.Corner corner)
	{
		throw new NotImplementedException();
	}
}
