using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A dog (worker or the main dog) or a customer walking in a scene or field. Dir is Entity.Dir.
/// </summary>
public class Character : Entity
{
	public enum Type
	{
		Dog,
	}

	public enum State
	{
		None,
		Stay,
		Move,
		Carry,
		Cooking,
		CrepeBuy,
		CrepeEating,
	}

	/// <summary>
	/// Orders characters by y, lowest (front-most) first.
	/// </summary>
	public class yComper : IComparer<Character>
	{
		public int Compare(Character a, Character b)
		{
			return a.transform.position.y.CompareTo(b.transform.position.y);
		}
	}

	[HideInInspector]
	public Data data;
	public Type type;
	public int id;
	public int customer_id = -1;
	public State state = State.None;
	public CharacterParts.Pose pose = CharacterParts.Pose.Stay_1;
	public Clothes.Set clothes = new Clothes.Set();
	public List<Item> items = new List<Item>();
	public Data.eFoodType eating_crepe = Data.eFoodType.NONE;
	public Territory territory;
	public Territory safety_territory;
	public Target target = new Target();
	/// <summary>The node the character stands on or holds.</summary>
	public RouteNode node;
	/// <summary>The node the character walks from.</summary>
	public RouteNode route;
	public RouteNode gateway;
	public TouchEvent touch;
	/// <summary>Seconds until the character leaves; -1 for never.</summary>
	public float expire_time = -1f;
	/// <summary>True for a character shown in a UI panel rather than in a scene.</summary>
	public bool is_ui;
	protected Manager m;
	private Speech speech;
	private UnityAction carry_end;

	/// <summary>
	/// Character made under the manager (or field) m, from the character prefab.
	/// </summary>
	public static Character Create(Manager m, Type type, int id)
	{
		GameObject obj = Instantiate(PrefabData.GetCharacter(), m.transform, false);
		Character c = obj.AddComponent<Character>();
		c.data = m.data;
		c.name = Converter.CharacterStr(type) + "_" + id;
		c.usage = Usage.Character;
		c.Init(m, type, id, -1, -1, -1, false);
		return c;
	}

	public static void Init()
	{
		throw new NotImplementedException();
	}

	public void Init(Manager m, Type type, int id, int head, int tops, int bottoms, bool is_ui)
	{
		this.m = m;
		this.data = m.data;
		this.type = type;
		this.id = id;
		this.is_ui = is_ui;
		AddClothesHead(head);
		AddClothesTops(tops);
		AddClothesBottoms(bottoms);
	}

	/// <summary>
	/// The resting state a character takes when it reaches a target with this purpose; Move where
	/// there is none.
	/// </summary>
	public static State PurposeToState(Target.Purpose purpose)
	{
		switch (purpose)
		{
			case Target.Purpose.Plate_1:
			case Target.Purpose.Plate_2:
			case Target.Purpose.Plate_3:
				return State.Cooking;
			case Target.Purpose.CrepeBuy_1:
			case Target.Purpose.CrepeBuy_2:
			case Target.Purpose.CrepeBuy_3:
				return State.CrepeBuy;
			default:
				return State.Move;
		}
	}

	public Manager GetManager()
	{
		return m;
	}

	public void SetManager(Manager m)
	{
		this.m = m;
	}

	public Territory GetTerritory()
	{
		return territory;
	}

	/// <summary>
	/// Moves the character into territory's list, out of the previous one's.
	/// </summary>
	public void SetTerritory(Territory territory)
	{
		if (this.territory != null)
		{
			this.territory.RemoveCharacter(this);
		}
		this.territory = territory;
		if (territory != null)
		{
			territory.AddCharacter(this);
		}
	}

	/// <summary>
	/// The territory the character falls back to when it cannot stay where it is.
	/// </summary>
	public void SetSafetyTerritory(Territory territory)
	{
		safety_territory = territory;
	}

	public void SetCustomerId(int customer_id)
	{
		this.customer_id = customer_id;
	}

	public void SetDir(Dir dir)
	{
		this.dir = dir;
	}

	public void SetPose(CharacterParts.Pose pose)
	{
		this.pose = pose;
	}

	public void SetState(State state)
	{
		this.state = state;
	}

	public void SetExpireTime(float time)
	{
		expire_time = time;
	}

	public void SetEatingCrepe(Data.eFoodType food)
	{
		eating_crepe = food;
	}

	public void AddClothesHead(int id)
	{
		clothes.head = id;
	}

	public void AddClothesTops(int id)
	{
		clothes.tops = id;
	}

	public void AddClothesBottoms(int id)
	{
		clothes.bottoms = id;
	}

	/// <summary>
	/// Holds an item of this type (one per type) and returns it.
	/// </summary>
	public Item AddItem(Item.Type type)
	{
		ReleaseItem(type);
		Item item = new Item(type);
		items.Add(item);
		return item;
	}

	public void ReleaseItem()
	{
		items.Clear();
	}

	public void ReleaseItem(Item.Type type)
	{
		items.RemoveAll(a => a.type == type);
	}

	public Target.Purpose GetPurpose()
	{
		return target.purpose;
	}

	public void ReleaseNode()
	{
		if (node != null)
		{
			node.Release(this);
			node = null;
		}
	}

	/// <summary>
	/// Called once carrying (dragging) the character ends.
	/// </summary>
	public void RegistCarryEnd(UnityAction callback)
	{
		carry_end = callback;
	}

	public void RemoveSpeech()
	{
		if (speech != null)
		{
			if (m != null)
			{
				m.RemoveSpeech(speech);
			}
			Destroy(speech.gameObject);
		}
		speech = null;
	}

	// ---- later issue: graphics, routes, carrying, speeches ----

	public void SetGraphics()
	{
		throw new NotImplementedException();
	}

	public void SetEnabled(bool enabled)
	{
		throw new NotImplementedException();
	}

	public void FieldCookingMask()
	{
		throw new NotImplementedException();
	}

	public void FieldMask()
	{
		throw new NotImplementedException();
	}

	public SpriteRenderer GetParts(CharacterParts.Parts parts)
	{
		throw new NotImplementedException();
	}

	public bool SetPurpose(Target.Purpose purpose)
	{
		throw new NotImplementedException();
	}

	public bool SetPurpose(Target.Purpose purpose, Route.SpecificID specific_id, bool force = false)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Puts the character straight onto the node of this purpose.
	/// </summary>
	public void SetPurposePos(Target.Purpose purpose, Route.SpecificID specific_id = Route.SpecificID.None)
	{
		throw new NotImplementedException();
	}

	public RouteNode GetPurposePos(Target.Purpose purpose)
	{
		throw new NotImplementedException();
	}

	public Vector2 GetNodePos(Target.Purpose purpose)
	{
		throw new NotImplementedException();
	}

	public void NextBehavior(Target.Purpose purpose, CharacterParts.Pose pose, Dir dir)
	{
		throw new NotImplementedException();
	}

	public bool GetSafetyPoint(Utils.Corner corner, int retry, ref Vector2 result)
	{
		throw new NotImplementedException();
	}

	public Utils.Corner Corner()
	{
		throw new NotImplementedException();
	}

	public Utils.Corner GetRegionCorner()
	{
		throw new NotImplementedException();
	}

	public void ReleaseFurniture()
	{
		throw new NotImplementedException();
	}

	public void ResetParttimerAction(int id)
	{
		throw new NotImplementedException();
	}

	public void EatCrepeWorker()
	{
		throw new NotImplementedException();
	}

	public void CatchCrepe(bool like_food)
	{
		throw new NotImplementedException();
	}

	protected virtual void OnCarry(TouchEvent touch)
	{
		throw new NotImplementedException();
	}

	protected virtual void OnTouch(TouchEvent touch)
	{
		throw new NotImplementedException();
	}

	public void SetDesignedSpeech(Speech.TextPattern pattern, float time, UnityAction finished = null)
	{
		throw new NotImplementedException();
	}

	public void SetCustomerServiceSpeech()
	{
		throw new NotImplementedException();
	}

	public void SetFlopSpeech()
	{
		throw new NotImplementedException();
	}

	public void SetGoOutSpeech()
	{
		throw new NotImplementedException();
	}

	public void SetGreetingSpeech(bool b)
	{
		throw new NotImplementedException();
	}

	public void SetThanksSpeech()
	{
		throw new NotImplementedException();
	}

	public void SetTrySpeech(int time)
	{
		throw new NotImplementedException();
	}

	public void SetCompletedSpeech(int time)
	{
		throw new NotImplementedException();
	}

	public void SetSpeechOpposite(float offset)
	{
		throw new NotImplementedException();
	}

	public void SetSpeechMask(int layer)
	{
		throw new NotImplementedException();
	}

	public void SetSpeechSortingLayer(int sorting_layer_id)
	{
		throw new NotImplementedException();
	}
}
