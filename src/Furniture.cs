using System;
using UnityEngine;

/// <summary>
/// A piece of furniture placed in a territory (also the present box and the jobs field's boards).
/// </summary>
public class Furniture : Entity
{
	public enum Type
	{
		None,
		Chair,
		Carpet,
		Bed,
		Fridge,
		Shower,
		Light,
	}

	/// <summary>
	/// A place on a furniture where another one fits (e.g. on a table).
	/// </summary>
	public class Spot
	{
	}

	public Type type;
	public int id;
	public int unique_id = -1;
	/// <summary>unique_id of the furniture this one stands on; -1 for none.</summary>
	public int reference_unique_id = -1;
	[HideInInspector]
	public TouchEvent touch;
	[HideInInspector]
	public Territory territory;
	protected Manager m;

	public static Furniture Create(Manager m, Type type, int id, Dir dir, Vector2 pos, int territory_id, int unique_id, int reference_unique_id, bool is_new)
	{
		throw new NotImplementedException();
	}

	public void Init(Manager m, Type type, int id)
	{
		this.m = m;
		this.type = type;
		this.id = id;
		usage = Usage.Furniture;
	}

	public void SetTerritory(Territory territory)
	{
		if (this.territory != null)
		{
			this.territory.RemoveFurniture(this);
		}
		this.territory = territory;
		if (territory != null)
		{
			territory.AddFurniture(this);
		}
	}

	public void SetVisibility(bool visibility)
	{
		foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>())
		{
			sr.enabled = visibility;
		}
	}

	/// <summary>
	/// Takes the furniture out of its territory and destroys it.
	/// </summary>
	public void Destroy()
	{
		SetTerritory(null);
		Destroy(gameObject);
	}

	// ---- later issue: layout, spots, regions, routes, touch ----

	public Spot GetFitInSpot(Furniture reference)
	{
		throw new NotImplementedException();
	}

	public void PutSpot(Spot spot)
	{
		throw new NotImplementedException();
	}

	public void SetSortList()
	{
		throw new NotImplementedException();
	}

	public void SetRegion(bool init_spots)
	{
		throw new NotImplementedException();
	}

	public void SetRegionEnabled(bool enabled)
	{
		throw new NotImplementedException();
	}

	public void SetSpotEnabled(bool enabled)
	{
		throw new NotImplementedException();
	}

	public void SetRoute()
	{
		throw new NotImplementedException();
	}

	public void SetTouchCollider()
	{
		throw new NotImplementedException();
	}

	public void SelectMaterial()
	{
		throw new NotImplementedException();
	}
}
