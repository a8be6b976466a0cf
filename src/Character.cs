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
	/// Orders characters by y, highest (back-most) first: SetPositionZ gives the first the furthest z.
	/// </summary>
	public class yComper : IComparer<Character>
	{
		public int Compare(Character a, Character b)
		{
			return b.transform.position.y.CompareTo(a.transform.position.y);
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
	protected Manager m;
	private Speech speech;
	private float speech_time;
	private UnityAction speech_finished;
	private UnityAction carry_end;
	/// <summary>The territory a carried character was lifted from.</summary>
	private Territory carry_from;
	private float eat_time;
	/// <summary>The state a hidden character had (SetEnabled).</summary>
	private State hidden_state = State.None;
	private float cook_time;
	private SpriteMaskInteraction mask = SpriteMaskInteraction.None;

	/// <summary>Walking speed in local units per second.</summary>
	private const float WalkSpeed = 0.5f;
	/// <summary>Seconds a worker takes to eat a crepe.</summary>
	private const float EatTime = 3f;
	/// <summary>Seconds a named speech shows.</summary>
	private const float SpeechTime = 2f;
	/// <summary>Size of a character (centred on x, from its feet up) and of its footprint.</summary>
	private static readonly Vector2 CharacterSize = new Vector2(0.2f, 0.25f);
	private static readonly Vector2 RegionSize = new Vector2(0.2f, 0.08f);
	/// <summary>Where the speech balloon shows, from the character's feet.</summary>
	private static readonly Vector2 SpeechPos = new Vector2(0f, 0.35f);
	private static Dictionary<Item.Type, Sprite> item_sprites;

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

	/// <summary>
	/// Loads the held items' sprites once per scene.
	/// </summary>
	public static void Init()
	{
		item_sprites = new Dictionary<Item.Type, Sprite>();
		foreach (Item.Type type in Enum.GetValues(typeof(Item.Type)))
		{
			item_sprites[type] = Resources.Load<Sprite>("Sprite/Item/" + type);
		}
	}

	public void Init(Manager m, Type type, int id, int head, int tops, int bottoms, bool is_ui)
	{
		this.m = m;
		this.data = m.data;
		this.type = type;
		this.id = id;
		AddClothesHead(head);
		AddClothesTops(tops);
		AddClothesBottoms(bottoms);
		Transform tra = transform.Find("touch");
		BoxCollider2D col = tra.GetComponent<BoxCollider2D>();
		col.size = CharacterSize;
		col.offset = new Vector2(0f, CharacterSize.y / 2f);
		if (touch == null)
		{
			touch = tra.GetComponent<TouchEvent>();
			touch.SetUseDrag(true);
			touch.ClickUp.AddListener(() => OnTouch(touch));
			touch.DragStart.AddListener(CarryStart);
			touch.Drag.AddListener(() => OnCarry(touch));
			touch.DragEnd.AddListener(CarryEnd);
		}
	}

	void Update()
	{
		if (speech != null && speech_time > 0f)
		{
			speech_time -= Time.deltaTime;
			if (speech_time <= 0f)
			{
				UnityAction finished = speech_finished;
				RemoveSpeech();
				if (finished != null)
				{
					finished();
				}
			}
		}
		if (eat_time > 0f)
		{
			eat_time -= Time.deltaTime;
			if (eat_time <= 0f)
			{
				EndEating();
			}
		}
		if (state != State.Carry && target.node != null)
		{
			Walk();
		}
		else if (state == State.Cooking && customer_id == -1 && !(m is Field))
		{
			CookTick();
		}
	}

	/// <summary>
	/// One frame's step toward the target node; arrives there.
	/// </summary>
	private void Walk()
	{
		Vector2 pos = transform.localPosition;
		Vector2 goal = GetNodePos(target.node);
		Vector2 d = goal - pos;
		if (Mathf.Abs(d.x) > Mathf.Abs(d.y))
		{
			dir = d.x < 0f ? Dir.Left : Dir.Right;
		}
		else if (d.y != 0f)
		{
			dir = d.y < 0f ? Dir.Down : Dir.Up;
		}
		if (Utils.MoveTowards(transform, goal, WalkSpeed * Time.deltaTime))
		{
			route = target.node;
			target.node = null;
			State rest = PurposeToState(target.purpose);
			state = rest == State.Move ? State.Stay : rest;
			Arrived();
		}
	}

	/// <summary>
	/// Hands the arrival on to whoever waits for it: the cooking field's handlers, a carried jobs
	/// worker's area, the customer flow, or a part-timer's job.
	/// </summary>
	private void Arrived()
	{
		FieldCooking cooking = m as FieldCooking;
		if (cooking != null)
		{
			// In the cooking field an arrived character heads nowhere (GetPurpose None) until the
			// field sends it on: the field's worker flow waits for None.
			Target.Purpose purpose = target.purpose;
			target.purpose = Target.Purpose.None;
			switch (purpose)
			{
				case Target.Purpose.Plate_1:
				case Target.Purpose.Plate_2:
				case Target.Purpose.Plate_3:
					// A part-timer reaching a plate cooks, as in the wagon scene (ArrivedWorker).
					if (data.worker[id].state == ParttimeManager.eState.GO_COOKING)
					{
						ParttimeManager.SetState(id, ParttimeManager.eState.COOKING);
					}
					cooking.ArriveAtPlate(this);
					break;
				case Target.Purpose.Cooking:
					cooking.ArriveAtCooking(this);
					break;
				case Target.Purpose.Trash:
					cooking.ArriveTrash(this);
					break;
				case Target.Purpose.CustomerEnter:
					cooking.ArriveAtcustomerExit(this);
					break;
			}
		}
		else if (this is CharacterJobs)
		{
			((CharacterJobs)this).SetArea();
		}
		else if (m is Field)
		{
			// Other fields' characters: nothing waits for their arrival.
		}
		else if (customer_id != -1)
		{
			CustomerManager.Arrived(this);
		}
		else if (id != data.main_id)
		{
			ArrivedWorker();
		}
	}

	/// <summary>
	/// A part-timer of the wagon scene reached its target. At a plate it cooks (CookTick); at the
	/// flyer spot or a farm it goes off screen; back at the wagon it unloads its basket into the
	/// fridge. Off its plate it rests in State.None, so the part-timer ticks drive its job.
	/// </summary>
	private void ArrivedWorker()
	{
		switch (target.purpose)
		{
			case Target.Purpose.Plate_1:
			case Target.Purpose.Plate_2:
			case Target.Purpose.Plate_3:
				if (data.worker[id].state == ParttimeManager.eState.GO_COOKING)
				{
					ParttimeManager.SetState(id, ParttimeManager.eState.COOKING);
				}
				return;
			case Target.Purpose.Flyers:
			case Target.Purpose.HarvestStrawberry:
			case Target.Purpose.HarvestBanana:
			case Target.Purpose.HarvestGrape:
			case Target.Purpose.HarvestFish:
			case Target.Purpose.HarvestMushroom:
				SetEnabled(false);
				break;
			case Target.Purpose.Wagon:
				if (data.worker[id].harvest.Count > 0)
				{
					ParttimeManager.HarvestPassRefrigerator(data.main_area, id);
				}
				ReleaseItem(Item.Type.Basket);
				break;
		}
		state = State.None;
	}

	/// <summary>
	/// A part-timer standing at its plate in the wagon scene cooks once a second
	/// (ParttimeManager.CharaStateCooking), as the part-timer ticks do off screen.
	/// </summary>
	private void CookTick()
	{
		if (Manager.IsRunning() && !Manager.IsWagonAppearance() && !FurnitureController.IsMakeover() && data.worker[id].state == ParttimeManager.eState.COOKING)
		{
			cook_time += Time.deltaTime;
			if (cook_time > 1f)
			{
				cook_time = 0f;
				ParttimeManager.CharaStateCooking(data.main_area, id);
			}
		}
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

	/// <summary>
	/// Makes the character a customer (customers are not carried).
	/// </summary>
	public void SetCustomerId(int customer_id)
	{
		this.customer_id = customer_id;
		touch.SetUseDrag(false);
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
		speech_finished = null;
	}

	/// <summary>
	/// Draws the body parts for type, id, dir and pose, the clothes worn and the last item held.
	/// </summary>
	public void SetGraphics()
	{
		string look = "_" + dir + "_" + pose;
		GetParts(CharacterParts.Parts.Body).sprite = SpriteCharacter.Get(type + "_" + id + "_" + CharacterParts.Parts.Body + look);
		GetParts(CharacterParts.Parts.Head).sprite = SpriteCharacter.Get(type + "_" + id + "_" + CharacterParts.Parts.Head + look);
		SetClothes("ClothesHead", "Head_", clothes.head);
		SetClothes("ClothesTops", "Tops_", clothes.tops);
		SetClothes("ClothesBottoms", "Bottoms_", clothes.bottoms);
		SpriteRenderer sr = transform.Find("Item").GetComponent<SpriteRenderer>();
		sr.enabled = items.Count > 0;
		if (items.Count > 0)
		{
			Item item = items[items.Count - 1];
			sr.sprite = item_sprites[item.type];
			sr.maskInteraction = item.mask;
		}
		foreach (SpriteRenderer part in GetComponentsInChildren<SpriteRenderer>())
		{
			if (part != sr)
			{
				part.maskInteraction = mask;
			}
		}
	}

	private void SetClothes(string child, string prefix, int clothes_id)
	{
		SpriteRenderer sr = transform.Find(child).GetComponent<SpriteRenderer>();
		sr.enabled = clothes_id != -1;
		if (clothes_id != -1)
		{
			sr.sprite = SpriteClothes.Get(prefix + clothes_id + "_" + dir);
		}
	}

	/// <summary>
	/// Shows or hides the character. A hidden one is in no state, so it no longer counts as
	/// current (Manager.IsCurrent: the open cooking field's copy works instead); shown again it
	/// takes up the state it had, unless it was given another meanwhile.
	/// </summary>
	public void SetEnabled(bool enabled)
	{
		if (enabled)
		{
			if (state == State.None)
			{
				state = hidden_state;
			}
			hidden_state = State.None;
		}
		else if (state != State.None)
		{
			hidden_state = state;
			state = State.None;
		}
		gameObject.SetActive(enabled);
	}

	/// <summary>
	/// Drawn inside the cooking field's mask, on the field's layer.
	/// </summary>
	public void FieldCookingMask()
	{
		gameObject.layer = LayerMask.NameToLayer("Field");
		FieldMask();
	}

	/// <summary>
	/// Drawn inside the field's mask.
	/// </summary>
	public void FieldMask()
	{
		mask = SpriteMaskInteraction.VisibleInsideMask;
		foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>())
		{
			sr.maskInteraction = mask;
		}
	}

	public SpriteRenderer GetParts(CharacterParts.Parts parts)
	{
		return transform.Find(parts.ToString()).GetComponent<SpriteRenderer>();
	}

	/// <summary>
	/// True for purposes a character holds its node for (one character each); others (entrances,
	/// the wagon, the trash) are passed by many.
	/// </summary>
	private static bool IsHeld(Target.Purpose purpose)
	{
		return PurposeToState(purpose) != State.Move || purpose == Target.Purpose.Sleep || purpose == Target.Purpose.Shower || purpose == Target.Purpose.Lunch;
	}

	/// <summary>
	/// The first node of the purpose no other character holds, or null.
	/// </summary>
	private RouteNode FindFreeNode(Target.Purpose purpose, Route.SpecificID specific_id)
	{
		if (territory == null)
		{
			return null;
		}
		return territory.FindNodes(purpose, specific_id).Find(a => !a.IsOccupied(this));
	}

	/// <summary>
	/// Holds next in place of the node held so far.
	/// </summary>
	private void TakeNode(RouteNode next, Target.Purpose purpose)
	{
		if (node != next)
		{
			ReleaseNode();
		}
		node = next;
		if (IsHeld(purpose))
		{
			node.Use(this);
		}
	}

	public bool SetPurpose(Target.Purpose purpose)
	{
		return SetPurpose(purpose, Route.SpecificID.None, false);
	}

	/// <summary>
	/// Walks to a free node of the purpose, holding it; None stops. False where the purpose has
	/// no free node to reach. The same purpose again keeps the walk (or the place) unless force.
	/// </summary>
	public bool SetPurpose(Target.Purpose purpose, Route.SpecificID specific_id, bool force = false)
	{
		if (purpose == Target.Purpose.None)
		{
			ReleaseNode();
			target.Clear();
			if (state == State.Move)
			{
				state = State.Stay;
			}
			return true;
		}
		if (!force && target.purpose == purpose && node != null && node.purpose == purpose && (specific_id == Route.SpecificID.None || node.specific_id == specific_id))
		{
			return true;
		}
		RouteNode next = FindFreeNode(purpose, specific_id);
		if (next == null)
		{
			return false;
		}
		route = node;
		TakeNode(next, purpose);
		target.purpose = purpose;
		target.node = next;
		state = State.Move;
		gameObject.SetActive(true);
		return true;
	}

	/// <summary>
	/// Puts the character straight onto the node of this purpose.
	/// </summary>
	public void SetPurposePos(Target.Purpose purpose, Route.SpecificID specific_id = Route.SpecificID.None)
	{
		RouteNode next = FindFreeNode(purpose, specific_id);
		if (next != null)
		{
			TakeNode(next, purpose);
			route = next;
			target.purpose = purpose;
			target.node = null;
			Utils.SetPosition(transform, GetNodePos(next));
			// Placed off a plate or buy spot, a part-timer rests in None: the part-timer ticks
			// drive it (Manager.IsCurrent).
			State rest = PurposeToState(purpose);
			state = rest == State.Move ? State.None : rest;
		}
	}

	/// <summary>
	/// The purpose's node: a free one where there is, else the first (null: none at all).
	/// </summary>
	public RouteNode GetPurposePos(Target.Purpose purpose)
	{
		RouteNode free = FindFreeNode(purpose, Route.SpecificID.None);
		if (free != null)
		{
			return free;
		}
		List<RouteNode> list = territory.FindNodes(purpose, Route.SpecificID.None);
		return list.Count > 0 ? list[0] : null;
	}

	public Vector2 GetNodePos(Target.Purpose purpose)
	{
		return GetNodePos(GetPurposePos(purpose));
	}

	/// <summary>
	/// The node's position in the character's parent space.
	/// </summary>
	private Vector2 GetNodePos(RouteNode n)
	{
		return transform.parent.InverseTransformPoint(n.transform.position);
	}

	/// <summary>
	/// Takes up what it would do on reaching the purpose, where it stands.
	/// </summary>
	public void NextBehavior(Target.Purpose purpose, CharacterParts.Pose pose, Dir dir)
	{
		target.purpose = purpose;
		target.node = null;
		state = State.None;
		this.pose = pose;
		this.dir = dir;
		SetGraphics();
	}

	/// <summary>
	/// A point in corner where the character fits clear of furniture, tried retry times at random.
	/// </summary>
	public bool GetSafetyPoint(Utils.Corner corner, int retry, ref Vector2 result)
	{
		for (int i = 0; i < retry; ++i)
		{
			Vector2 p = new Vector2(UnityEngine.Random.Range(corner.left + CharacterSize.x / 2f, corner.right - CharacterSize.x / 2f), UnityEngine.Random.Range(corner.bottom, corner.top - CharacterSize.y));
			if (territory.OverlapFurniture(new Utils.Corner(p, new Vector2(0.5f, 0f), RegionSize)) == null)
			{
				result = p;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The character's outline in its parent space.
	/// </summary>
	public Utils.Corner Corner()
	{
		return new Utils.Corner(transform.localPosition, new Vector2(0.5f, 0f), CharacterSize);
	}

	/// <summary>
	/// The character's footprint in its parent space.
	/// </summary>
	public Utils.Corner GetRegionCorner()
	{
		return new Utils.Corner(transform.localPosition, new Vector2(0.5f, 0f), RegionSize);
	}

	/// <summary>
	/// Gives up the bed, shower or chair it holds.
	/// </summary>
	public void ReleaseFurniture()
	{
		if (node != null && (node.purpose == Target.Purpose.Sleep || node.purpose == Target.Purpose.Shower || node.purpose == Target.Purpose.Lunch))
		{
			ReleaseNode();
		}
	}

	/// <summary>
	/// Gives the worker its part-timer job again.
	/// </summary>
	public void ResetParttimerAction(int id)
	{
		Data.AreaData.eArea area = ParttimeManager.GetWorkerArea(id);
		ParttimeManager.SetParttimerAction(area, id);
		ParttimeManager.SetWorkerPurpose(area, id);
	}

	/// <summary>
	/// Eats the crepe (eating_crepe) in its hands; the cooking field hears when it is done.
	/// </summary>
	public void EatCrepeWorker()
	{
		ReleaseItem();
		AddItem(Item.Type.Crepe).SetCrepeType(eating_crepe);
		state = State.CrepeEating;
		eat_time = EatTime;
		SetGraphics();
	}

	private void EndEating()
	{
		ReleaseItem(Item.Type.Crepe);
		state = State.Stay;
		SetGraphics();
		FieldCooking cooking = m as FieldCooking;
		if (cooking != null)
		{
			cooking.EndCrepeEating(this);
		}
		else if (!(m is Field) && data.worker[id].state == ParttimeManager.eState.CREPE_EATING)
		{
			ParttimeManager.SetState(id, ParttimeManager.eState.NONE);
			state = State.None;
		}
	}

	/// <summary>
	/// A customer takes its crepe (eating_crepe), smiles or not, frees its plate and walks out.
	/// </summary>
	public void CatchCrepe(bool like_food)
	{
		AddItem(Item.Type.Crepe).SetCrepeType(eating_crepe);
		Feels feels = Feels.Create(m, this);
		if (like_food)
		{
			feels.SetSmile();
		}
		else
		{
			feels.SetBitterSmile();
		}
		ReleaseNode();
		SetPurpose(Target.Purpose.CustomerEnter);
		SetGraphics();
	}

	private void CarryStart()
	{
		state = State.Carry;
		ReleaseNode();
		target.Clear();
		carry_from = territory;
		CharacterJobs jobs_character = this as CharacterJobs;
		if (jobs_character != null)
		{
			jobs_character.prev_territory = territory;
		}
		FieldJobs jobs = m as FieldJobs;
		if (jobs != null)
		{
			jobs.Leave(territory, this);
		}
		SetTerritory(m.GetTerritory(Territory.Type.Carry));
	}

	/// <summary>
	/// Follows the pointer while carried (dragged).
	/// </summary>
	protected virtual void OnCarry(TouchEvent touch)
	{
		Utils.SetPosition(transform, (Vector2)transform.parent.InverseTransformPoint(touch.param.pos));
		FieldJobs jobs = m as FieldJobs;
		if (jobs != null)
		{
			jobs.Enter(this);
		}
	}

	/// <summary>
	/// Dropped: into the territory it fits in (its safety territory, else the manager's default,
	/// where none), then the jobs field or the one registered with RegistCarryEnd is told.
	/// </summary>
	private void CarryEnd()
	{
		Territory drop = safety_territory != null ? safety_territory : m.GetDefaultTerritory();
		foreach (Territory t in m.territories)
		{
			if (t.type != Territory.Type.Carry && t != m.GetDefaultTerritory() && t.IsAvailable(this, Corner()))
			{
				drop = t;
				break;
			}
		}
		if (drop == null)
		{
			drop = carry_from;
		}
		SetTerritory(drop);
		state = State.Stay;
		CharacterJobs jobs_character = this as CharacterJobs;
		if (jobs_character != null)
		{
			jobs_character.Dropped(drop);
		}
		if (carry_end != null)
		{
			carry_end();
		}
	}

	/// <summary>
	/// Tapped: the character greets.
	/// </summary>
	protected virtual void OnTouch(TouchEvent touch)
	{
		SetGreetingSpeech(true);
	}

	/// <summary>
	/// Shows the speech sprite name over the character for time seconds, then calls finished.
	/// </summary>
	private void ShowSpeech(string name, float time, UnityAction finished)
	{
		RemoveSpeech();
		speech = Speech.Create(this, name, SpeechPos);
		speech_time = time;
		speech_finished = finished;
		if (m != null)
		{
			m.AddSpeech(speech);
		}
	}

	public void SetDesignedSpeech(Speech.TextPattern pattern, float time, UnityAction finished = null)
	{
		ShowSpeech(pattern.ToString(), time, finished);
	}

	public void SetCustomerServiceSpeech()
	{
		ShowSpeech("CustomerService", SpeechTime, null);
	}

	public void SetFlopSpeech()
	{
		ShowSpeech("Flop", SpeechTime, null);
	}

	public void SetGoOutSpeech()
	{
		ShowSpeech("GoOut", SpeechTime, null);
	}

	/// <summary>
	/// A greeting: b for the one to a tap, else the newcomer's.
	/// </summary>
	public void SetGreetingSpeech(bool b)
	{
		ShowSpeech(b ? "Greeting" : "Newcomer", SpeechTime, null);
	}

	public void SetThanksSpeech()
	{
		ShowSpeech("Thanks", SpeechTime, null);
	}

	/// <summary>
	/// A mission popup's speech: it stays until removed and is drawn from order up; the scene's
	/// speech sorting does not know it.
	/// </summary>
	private void ShowMissionSpeech(string name, int order)
	{
		RemoveSpeech();
		speech = Speech.Create(this, name, SpeechPos);
		speech_time = 0f;
		speech_finished = null;
		speech.SetOrderInLayer(order);
	}

	public void SetTrySpeech(int order)
	{
		ShowMissionSpeech("Try", order);
	}

	public void SetCompletedSpeech(int order)
	{
		ShowMissionSpeech("Completed", order);
	}

	/// <summary>The balloon turns to the other side of the character, offset further in x.</summary>
	public void SetSpeechOpposite(float offset)
	{
		SpriteRenderer balloon = speech.GetComponent<SpriteRenderer>();
		balloon.flipX = !balloon.flipX;
		Transform t = speech.transform;
		Utils.SetPosition(t, new Vector2(-t.localPosition.x + offset, t.localPosition.y));
	}

	/// <summary>The balloon and its text go to the layer (the camera that draws them).</summary>
	public void SetSpeechMask(int layer)
	{
		foreach (Transform t in speech.GetComponentsInChildren<Transform>())
		{
			t.gameObject.layer = layer;
		}
	}

	public void SetSpeechSortingLayer(int sorting_layer_id)
	{
		foreach (SpriteRenderer sr in speech.GetComponentsInChildren<SpriteRenderer>())
		{
			sr.sortingLayerID = sorting_layer_id;
		}
	}
}
