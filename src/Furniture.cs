using System.Collections.Generic;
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
		/// <summary>The furniture the spot is on.</summary>
		public Furniture owner;
		/// <summary>Where a furniture put on it stands, in the owner's local space.</summary>
		public Vector2 pos;
		public Furniture user;
	}

	/// <summary>Footprint of a furniture (centred on x, from its feet up).</summary>
	private static readonly Vector2 RegionSize = new Vector2(0.3f, 0.2f);
	/// <summary>Where a character using the furniture stands, from its position.</summary>
	private static readonly Vector2 NodeOffset = new Vector2(0f, -0.15f);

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
	private List<SpriteRenderer> sort_list = new List<SpriteRenderer>();
	private List<Spot> spots = new List<Spot>();
	private Spot put_spot;
	private bool region_enabled;
	private bool spot_enabled;
	private RouteNode node;

	/// <summary>
	/// Furniture of a layout slot: made from its prefab in the territory whose id is territory_id
	/// (the manager's default territory where there is none), at pos in it.
	/// </summary>
	public static Furniture Create(Manager m, Type type, int id, Dir dir, Vector2 pos, int territory_id, int unique_id, int reference_unique_id, bool is_new)
	{
		Territory territory = m.territories.Find(a => a.id == territory_id);
		if (territory == null)
		{
			territory = m.GetDefaultTerritory();
		}
		GameObject obj = Instantiate(FurnitureData.GetPrefab(type), territory.transform, false);
		obj.name = Converter.FurnitureStr(type) + "_" + unique_id;
		Furniture furniture = obj.GetComponent<Furniture>();
		Utils.SetPosition(furniture.transform, pos);
		furniture.dir = dir;
		furniture.unique_id = unique_id;
		furniture.reference_unique_id = reference_unique_id;
		furniture.Init(m, type, id);
		furniture.SetSortList();
		furniture.SetRegion(true);
		furniture.SetTerritory(territory);
		furniture.SetRoute();
		furniture.SetSpotEnabled(true);
		furniture.SetRegionEnabled(true);
		furniture.SetTouchCollider();
		furniture.SelectMaterial();
		m.SetRequiredFurniture(furniture);
		return furniture;
	}

	/// <summary>
	/// Sets the furniture up under m; a typed one shows its id's sprite on its "body".
	/// </summary>
	public void Init(Manager m, Type type, int id)
	{
		this.m = m;
		this.type = type;
		this.id = id;
		usage = Usage.Furniture;
		if (type != Type.None)
		{
			transform.Find("body").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprite/Furniture/" + type + "_" + id);
		}
	}

	public void SetTerritory(Territory territory)
	{
		if (this.territory != null)
		{
			this.territory.RemoveFurniture(this);
			if (node != null)
			{
				this.territory.RemoveNode(node);
			}
		}
		this.territory = territory;
		if (territory != null)
		{
			territory.AddFurniture(this);
			if (node != null)
			{
				territory.AddNode(node);
			}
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
		if (put_spot != null)
		{
			put_spot.user = null;
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// A free spot of reference this furniture fits in, or null.
	/// </summary>
	public Spot GetFitInSpot(Furniture reference)
	{
		if (!reference.spot_enabled)
		{
			return null;
		}
		return reference.spots.Find(a => a.user == null);
	}

	/// <summary>
	/// Stands the furniture on spot.
	/// </summary>
	public void PutSpot(Spot spot)
	{
		spot.user = this;
		put_spot = spot;
		transform.position = spot.owner.transform.TransformPoint(spot.pos);
	}

	/// <summary>
	/// The furniture's sprites, drawn in this order.
	/// </summary>
	public void SetSortList()
	{
		sort_list.Clear();
		Utils.SetList(transform, sort_list, true);
	}

	/// <summary>
	/// Its spots are the prefab's children named "spot..."; init_spots empties them.
	/// </summary>
	public void SetRegion(bool init_spots)
	{
		if (init_spots)
		{
			spots.Clear();
			foreach (Transform child in transform)
			{
				if (child.name.StartsWith("spot"))
				{
					Spot spot = new Spot();
					spot.owner = this;
					spot.pos = child.localPosition;
					spots.Add(spot);
				}
			}
		}
	}

	public void SetRegionEnabled(bool enabled)
	{
		region_enabled = enabled;
	}

	public void SetSpotEnabled(bool enabled)
	{
		spot_enabled = enabled;
	}

	/// <summary>
	/// The footprint in the manager's local space.
	/// </summary>
	public Utils.Corner GetRegion()
	{
		return new Utils.Corner(m.transform.InverseTransformPoint(transform.position), new Vector2(0.5f, 0f), RegionSize);
	}

	/// <summary>
	/// True when the region is enabled and overlaps corner.
	/// </summary>
	public bool IsRegionOverlap(Utils.Corner corner)
	{
		return region_enabled && GetRegion().Overlap(corner);
	}

	/// <summary>
	/// A bed, shower or chair gives its territory a node where a character sleeps, showers or
	/// has lunch.
	/// </summary>
	public void SetRoute()
	{
		Target.Purpose purpose = type == Type.Bed ? Target.Purpose.Sleep : type == Type.Shower ? Target.Purpose.Shower : type == Type.Chair ? Target.Purpose.Lunch : Target.Purpose.None;
		if (purpose != Target.Purpose.None)
		{
			node = RouteNode.Create(transform, purpose.ToString(), purpose, Route.SpecificID.None, NodeOffset);
			if (territory != null)
			{
				territory.AddNode(node);
			}
		}
	}

	/// <summary>
	/// The "touch" child's collider covers the footprint.
	/// </summary>
	public void SetTouchCollider()
	{
		BoxCollider2D col = transform.Find("touch").GetComponent<BoxCollider2D>();
		col.size = RegionSize;
		col.offset = new Vector2(0f, RegionSize.y / 2f);
	}

	/// <summary>
	/// Draws its sprites with the characters' (lit) material.
	/// </summary>
	public void SelectMaterial()
	{
		foreach (SpriteRenderer sr in sort_list)
		{
			MaterialData.SetMaterial(MaterialData.Type.Character, sr);
		}
	}
}
