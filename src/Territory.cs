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
	/// <summary>The route nodes of this territory (the table's and its furniture's).</summary>
	private List<RouteNode> nodes = new List<RouteNode>();
	/// <summary>Territories whose nodes this one's characters may reach too (SpredRoute).</summary>
	private List<Territory> neighbours = new List<Territory>();

	/// <summary>Size of every territory's walkable area, centred on it.</summary>
	private static readonly Vector2 AreaSize = new Vector2(1.6f, 2.2f);

	private class NodeInfo
	{
		public Type type;
		public Target.Purpose purpose;
		public Route.SpecificID specific_id;
		public string name;
		public Vector2 pos;

		public NodeInfo(Type type, Target.Purpose purpose, Route.SpecificID specific_id, string name, float x, float y)
		{
			this.type = type;
			this.purpose = purpose;
			this.specific_id = specific_id;
			this.name = name;
			pos = new Vector2(x, y);
		}
	}

	/// <summary>
	/// The route nodes each territory type holds: child name and local position. Sleep, Shower
	/// and Lunch nodes come from the bed, shower and chair (Furniture.SetRoute).
	/// </summary>
	private static readonly NodeInfo[] NodeTable = MakeNodeTable();

	private static NodeInfo[] MakeNodeTable()
	{
		Route.SpecificID none = Route.SpecificID.None;
		List<NodeInfo> list = new List<NodeInfo>();
		foreach (Type type in new Type[] { Type.Wagon, Type.WagonCooking })
		{
			list.Add(new NodeInfo(type, Target.Purpose.Cooking, none, "Cooking", 0f, 0.1f));
			list.Add(new NodeInfo(type, Target.Purpose.Plate_1, none, "WorkerPoint_1", -0.35f, 0.45f));
			list.Add(new NodeInfo(type, Target.Purpose.Plate_2, none, "WorkerPoint_2", 0f, 0.45f));
			list.Add(new NodeInfo(type, Target.Purpose.Plate_3, none, "WorkerPoint_3", 0.35f, 0.45f));
			list.Add(new NodeInfo(type, Target.Purpose.Trash, none, "Trash", 0.6f, 0.3f));
			list.Add(new NodeInfo(type, Target.Purpose.CustomerEnter, none, "CustomerEnter", 1.2f, 1f));
			list.Add(new NodeInfo(type, Target.Purpose.CrepeBuy_1, none, "CustomerPoint_1", -0.35f, 1f));
			list.Add(new NodeInfo(type, Target.Purpose.CrepeBuy_2, none, "CustomerPoint_2", 0f, 1f));
			list.Add(new NodeInfo(type, Target.Purpose.CrepeBuy_3, none, "CustomerPoint_3", 0.35f, 1f));
		}
		list.Add(new NodeInfo(Type.Wagon, Target.Purpose.Wagon, none, "Wagon", 0f, -0.5f));
		list.Add(new NodeInfo(Type.Wagon, Target.Purpose.Flyers, none, "Flyers", -1.2f, -1f));
		for (Target.Purpose p = Target.Purpose.HarvestStrawberry; p <= Target.Purpose.HarvestMushroom; ++p)
		{
			list.Add(new NodeInfo(Type.Wagon, p, none, p.ToString(), -1.2f, -1f));
		}
		list.Add(new NodeInfo(Type.Wagon, Target.Purpose.Villa, none, "Villa", -1.2f, -1f));
		list.Add(new NodeInfo(Type.Wagon, Target.Purpose.CateringArrive, none, "CateringArrive", -1.2f, -0.5f));
		foreach (Type type in new Type[] { Type.Wagon, Type.Background })
		{
			list.Add(new NodeInfo(type, Target.Purpose.AnonymousEnter, none, "AnonymousEnter", -1.2f, -0.5f));
			list.Add(new NodeInfo(type, Target.Purpose.AnonymousExit, none, "AnonymousExit", 1.2f, -0.5f));
		}
		for (int i = 0; i < 5; ++i)
		{
			Route.SpecificID id = (Route.SpecificID)i;
			list.Add(new NodeInfo(Type.FieldOutside, Target.Purpose.AnonymousEnter, id, "AnonymousEnter_" + i, -1.5f, 0.6f - 0.3f * i));
			list.Add(new NodeInfo(Type.FieldOutside, Target.Purpose.AnonymousExit, id, "AnonymousExit_" + i, -0.9f + 0.45f * i, 0f));
		}
		return list.ToArray();
	}

	/// <summary>
	/// Sets the territory up under m and finds (or makes) its route nodes.
	/// </summary>
	public virtual void Init(Manager m)
	{
		this.m = m;
		nodes.Clear();
		foreach (NodeInfo info in NodeTable)
		{
			if (info.type == type)
			{
				nodes.Add(RouteNode.Create(transform, info.name, info.purpose, info.specific_id, info.pos));
			}
		}
	}

	public void AddNode(RouteNode node)
	{
		Utils.CheckAdd(nodes, node);
	}

	public void RemoveNode(RouteNode node)
	{
		nodes.Remove(node);
	}

	/// <summary>
	/// The nodes of this purpose a character here can reach (its own first, then its
	/// neighbours'), of this specific id unless None.
	/// </summary>
	public List<RouteNode> FindNodes(Target.Purpose purpose, Route.SpecificID specific_id)
	{
		List<RouteNode> list = new List<RouteNode>();
		AddNodes(list, purpose, specific_id);
		foreach (Territory territory in neighbours)
		{
			territory.AddNodes(list, purpose, specific_id);
		}
		return list;
	}

	private void AddNodes(List<RouteNode> list, Target.Purpose purpose, Route.SpecificID specific_id)
	{
		foreach (RouteNode node in nodes)
		{
			if (node != null && node.purpose == purpose && (specific_id == Route.SpecificID.None || node.specific_id == specific_id))
			{
				list.Add(node);
			}
		}
	}

	/// <summary>
	/// Position in m's local space (where characters and corners are).
	/// </summary>
	public Vector2 ToManager(Transform tra)
	{
		return m.transform.InverseTransformPoint(tra.position);
	}

	/// <summary>
	/// Sorts the sprites from order on, keeping their order among themselves; returns the next
	/// free order.
	/// </summary>
	public static int SortRenderers(IList<SpriteRenderer> list, int order)
	{
		if (list.Count == 0)
		{
			return order;
		}
		int min = int.MaxValue;
		foreach (SpriteRenderer sr in list)
		{
			min = Mathf.Min(min, sr.sortingOrder);
		}
		int next = order;
		foreach (SpriteRenderer sr in list)
		{
			sr.sortingOrder = order + sr.sortingOrder - min;
			next = Mathf.Max(next, sr.sortingOrder + 1);
		}
		return next;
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

	/// <summary>
	/// Lets this territory's characters reach the nodes of the other territories of its manager.
	/// </summary>
	public void SpredRoute()
	{
		neighbours.Clear();
		foreach (Territory territory in m.territories)
		{
			if (territory != this)
			{
				neighbours.Add(territory);
			}
		}
	}

	/// <summary>
	/// Gives sorting orders from <paramref name="order"/> on: the background, then furniture and
	/// characters from back (high y) to front; returns the next free one.
	/// </summary>
	public int SetOrderInLayer(int order)
	{
		foreach (SpriteRenderer sr in bgs)
		{
			if (sr != null)
			{
				sr.sortingOrder = order++;
			}
		}
		List<Entity> entities = new List<Entity>();
		entities.AddRange(furnitures);
		entities.AddRange(characters);
		entities.Sort((a, b) => b.transform.position.y.CompareTo(a.transform.position.y));
		foreach (Entity entity in entities)
		{
			// Speech balloons are numbered after every territory (Manager.SetOrderInLayer).
			List<SpriteRenderer> list = new List<SpriteRenderer>(entity.GetComponentsInChildren<SpriteRenderer>());
			list.RemoveAll(a => a.GetComponents<Speech>().Length > 0 || a.transform.parent.GetComponents<Speech>().Length > 0);
			order = SortRenderers(list, order);
		}
		return order;
	}

	/// <summary>
	/// Sorting drawn right after <paramref name="territory"/>; returns the next free order.
	/// </summary>
	public int SetPostOrderInLayer(Territory territory, int order)
	{
		return SetOrderInLayer(order);
	}

	/// <summary>
	/// The territory's walkable area in m's local space.
	/// </summary>
	public Utils.Corner OutlineTerritory()
	{
		return new Utils.Corner(ToManager(transform), new Vector2(0.5f, 0.5f), AreaSize);
	}

	/// <summary>
	/// True when the character's corner lies wholly inside the territory.
	/// </summary>
	public bool IsAvailable(Character character, Utils.Corner corner)
	{
		Utils.Corner outline = OutlineTerritory();
		return outline.left <= corner.left && corner.right <= outline.right && outline.bottom <= corner.bottom && corner.top <= outline.top;
	}

	/// <summary>
	/// The first furniture whose enabled region overlaps corner, or null.
	/// </summary>
	public Furniture OverlapFurniture(Utils.Corner corner)
	{
		return furnitures.Find(a => a.IsRegionOverlap(corner));
	}
}
