using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The save data: one component on the object "Data", made by Init and kept across scenes.
/// Save writes it as JSON to SaveFile in Application.persistentDataPath; LoadData reads it back,
/// or starts a new game when there is no save file.
/// </summary>
public class Data : MonoBehaviour
{
	public const string SaveFile = "save.json";

	// ---- New-game values ----
	/// <summary>Store areas; index = (int)AreaData.eArea.</summary>
	public const int AreaMax = 5;
	/// <summary>Worker records (hire candidates: 7, or 10 once area 2 is registered).</summary>
	public const int WorkerMax = 10;
	public const int PlateMax = 3;
	public const int DishMax = 5;
	/// <summary>Foods one fridge dish holds.</summary>
	public const int DishFoodMax = 10;
	public const int StartCoin = 100;
	/// <summary>Seconds of play between present boxes (SetRunningTime).</summary>
	public const int PresentInterval = 300;
	public const int StatusMax = 100;
	public const int MotivationMax = 100;
	/// <summary>Experience for each next skill level (levels 0..5).</summary>
	public static readonly int[] SkillExp = { 10, 30, 60, 100, 150 };

	public class AreaData
	{
		/// <summary>
		/// Index of store_data. HARVEST, TOWN and HARBOR are the wagon stores; areas 3 and 4 are
		/// still in development (FieldJobs).
		/// </summary>
		public enum eArea
		{
			NONE = -1,
			HARVEST,
			TOWN,
			HARBOR,
			TrainingRoom,
		}
	}

	public enum eFoodType
	{
		NONE = -1,
		STRAWBERRY,
		BANANA,
		GRAPE,
		FISH,
		MUSHROOM,
	}

	public enum eLang
	{
		Ja,
		En,
	}

	/// <summary>
	/// main_place: WORK_AREA (a store) or VILLA_AREA. A worker's place: WORK_AREA when assigned
	/// and still preparing, VISIT_AREA when at its store, VILLA_AREA when resting.
	/// </summary>
	public enum ePlace
	{
		NONE = -1,
		WORK_AREA,
		VISIT_AREA,
		VILLA_AREA,
	}

	public enum eVillaType
	{
	}

	[Serializable]
	public class LayoutInfo
	{
		/// <summary>-1 marks an empty slot.</summary>
		public int unique_id = -1;
		public Furniture.Type type = Furniture.Type.None;
		public int id;
		public Entity.Dir dir;
		public Vector2 pos;
		public int territory_id;
		public int reference_unique_id = -1;

		public LayoutInfo()
		{
		}

		public LayoutInfo(int unique_id, Furniture.Type type, int id, Entity.Dir dir, Vector2 pos, int territory_id, int reference_unique_id)
		{
			this.unique_id = unique_id;
			this.type = type;
			this.id = id;
			this.dir = dir;
			this.pos = pos;
			this.territory_id = territory_id;
			this.reference_unique_id = reference_unique_id;
		}
	}

	/// <summary>
	/// One area's (or villa's) 50 layout slots, and the slot ids still free.
	/// </summary>
	[Serializable]
	public class LayoutAreaInfo
	{
		public const int SlotMax = 50;
		public LayoutInfo[] info = new LayoutInfo[SlotMax];
		public List<int> unreg_unique_id = new List<int>();
	}

	[Serializable]
	public class LayoutFurnitureData
	{
		public LayoutAreaInfo[] areas = new LayoutAreaInfo[AreaMax];
		public LayoutAreaInfo[] villas = new LayoutAreaInfo[1];

		/// <summary>
		/// Hands out the area's first free slot id, or -1 when all are taken.
		/// </summary>
		public int GetUniqueId(AreaData.eArea area)
		{
			List<int> free = areas[(int)area].unreg_unique_id;
			if (free.Count == 0) {
				return -1;
			}
			int id = free[0];
			free.RemoveAt(0);
			return id;
		}
	}

	/// <summary>
	/// Mission categories and their achievement per item (1 achieved, 0 not).
	/// </summary>
	[Serializable]
	public class MissionData
	{
		/// <summary>
		/// The mission list's ten categories, in list order (AttractCustomers is index 0, which
		/// UIMission relies on); Category_7..Category_10 are named by their place in the list.
		/// </summary>
		public enum CategoryType
		{
			None = -1,
			AttractCustomers,
			MakeCrepe,
			SalesCrepe,
			Earnings,
			Jobs,
			Lifework,
			Category_7,
			Category_8,
			Category_9,
			Category_10,
		}

		/// <summary>Item ids within their category.</summary>
		public enum UID
		{
			Earnings_1 = 0,
			Earnings_2 = 1,
			Earnings_3 = 2,
		}

		/// <summary>
		/// Items per category, by (int)CategoryType, as UIMission's CategoryY spaces the categories
		/// (a title and 0.155 per item).
		/// </summary>
		public static readonly int[] ItemMax = { 1, 3, 1, 3, 4, 4, 2, 2, 2, 2 };

		public int[] achievement;

		public MissionData()
		{
		}

		public MissionData(int items)
		{
			achievement = new int[items];
		}
	}

	[Serializable]
	public class StoreData
	{
		public enum WagonColorParts
		{
			Floor,
			Inner,
		}

		[Serializable]
		public class Crepe
		{
			/// <summary>
			/// NONE (empty plate), the baking steps, BAKED (ready for a topping), COMPLETE (topped),
			/// BURNT.
			/// </summary>
			public enum eState
			{
				NONE,
				JUST_BEFORE,
				SET_CREPE,
				TOP_HALF,
				FLIP,
				BAKING,
				BAKED,
				COMPLETE,
				BURNT,
			}

			public eState state = eState.NONE;
			public eFoodType food_type = eFoodType.NONE;
			/// <summary>DateTime ticks when the current step (baking, baked) started.</summary>
			public long start_time;
			/// <summary>Seconds the current step lasts.</summary>
			public int limit;

			/// <summary>
			/// DateTime ticks when the current step ends.
			/// </summary>
			public long GetLimit()
			{
				return start_time + limit * TimeSpan.TicksPerSecond;
			}
		}

		[Serializable]
		public class Plate
		{
			public Crepe cook_crepe = new Crepe();
			/// <summary>Worker cooking here, -1 none.</summary>
			public int use_chara = -1;
			/// <summary>Customer waiting here, -1 none.</summary>
			public int wait_chara = -1;
		}

		[Serializable]
		public class Customer
		{
			/// <summary>
			/// The customer flow; numeric order matters (Manager compares with >=).
			/// </summary>
			public enum eState
			{
				NONE = -1,
				WAITING,
				GO_PURCHASE_1,
				GO_PURCHASE_2,
				GO_PURCHASE_3,
				WAIT_PURCHASE_1,
				WAIT_PURCHASE_2,
				WAIT_PURCHASE_3,
				BAKED,
				FIXED,
			}

			public int customer_id;
			public Character.Type type;
			public int id;
			public Clothes.Set clothes = new Clothes.Set();
			public eFoodType request_food = eFoodType.NONE;
			public eState state = eState.NONE;
		}

		[Serializable]
		public class Dish
		{
			public eFoodType type = eFoodType.NONE;
			public int count;
		}

		[Serializable]
		public class Refrigerator
		{
			public List<Dish> dishes = new List<Dish>();

			/// <summary>
			/// The dish a food of type goes in: one of that type with room, else an empty one; -1
			/// when none.
			/// </summary>
			public int Reserved(eFoodType type)
			{
				int index = dishes.FindIndex(d => d.type == type && d.count < DishFoodMax);
				if (index == -1) {
					index = dishes.FindIndex(d => d.count == 0);
				}
				return index;
			}

			public void Add(AreaData.eArea area, eFoodType type, int dish_id)
			{
				Dish dish = dishes[dish_id];
				dish.type = type;
				dish.count++;
			}

			/// <summary>
			/// Takes one food out; an emptied dish is free for any type.
			/// </summary>
			public void Del(AreaData.eArea area, int dish_id)
			{
				Dish dish = dishes[dish_id];
				dish.count--;
				if (dish.count <= 0) {
					dish.count = 0;
					dish.type = eFoodType.NONE;
				}
			}
		}

		/// <summary>1 when the store is open to the player.</summary>
		public int reg;
		/// <summary>1 plays the wagon entrance on the next load.</summary>
		public int first_appearance;
		public int stock_sales;
		public Color[] color = new Color[5];
		public Plate[] plates = new Plate[PlateMax];
		public Refrigerator fridge = new Refrigerator();
		public List<int> visit_parttimer = new List<int>();
		public List<Customer> customers = new List<Customer>();
		/// <summary>Customer ids waiting in line.</summary>
		public List<int> wait_customer = new List<int>();
		/// <summary>Customer ids ordering at a plate.</summary>
		public List<int> order_customer = new List<int>();

		public Customer GetCustomer(int customer_id)
		{
			return customers.Find(c => c.customer_id == customer_id);
		}
	}

	[Serializable]
	public class VillaData
	{
		public enum ColorParts
		{
		}

		public List<int> visit_list = new List<int>();
	}

	[Serializable]
	public class Skill
	{
		public int level;
		public int exp;

		public void AddExp(int value)
		{
			exp += value;
			while (level < SkillExp.Length && exp >= SkillExp[level]) {
				++level;
			}
		}
	}

	/// <summary>
	/// A dog: the main dog or a part-timer. status: 0 hunger, 1 sleepiness, 2 cleanliness (100
	/// full, 0 empty). skill: 0 cooking, 1 flyers, 2 harvest.
	/// </summary>
	[Serializable]
	public class Worker
	{
		public Clothes.Set clothes = new Clothes.Set();
		public ParttimeManager.eState state = ParttimeManager.eState.NONE;
		public ePlace place = ePlace.NONE;
		public bool preparing;
		public int motivation = MotivationMax;
		public int[] status = { StatusMax, StatusMax, StatusMax };
		public Skill[] skill = { new Skill(), new Skill(), new Skill() };
		public List<eFoodType> harvest = new List<eFoodType>();
		/// <summary>Ticks left in the current action.</summary>
		public int turn_count;
	}

	// ---- Saved values ----
	public int coin;
	/// <summary>All coins earned.</summary>
	public int total_coin;
	public int main_id;
	public AreaData.eArea main_area;
	public ePlace main_place;
	public eLang lang;
	public int opening;
	/// <summary>Ads removed (SetRestrict, from purchase[0]).</summary>
	public bool no_ads;
	/// <summary>In-app purchases; purchase[0] == 1: ads removed.</summary>
	public int[] purchase = new int[1];
	public int interstitial_count;
	public bool interstitial_flag;
	/// <summary>Seconds the game has run.</summary>
	public int running_time;
	/// <summary>DateTime ticks saved on pause and quit.</summary>
	public long system_time;
	public StoreData[] store_data;
	public List<Worker> worker;
	public VillaData villa_data;
	public LayoutFurnitureData layout_furniture_data;
	public MissionData[] mission;

	private static Data instance;

	public static bool IsInitialized()
	{
		return instance != null;
	}

	/// <summary>
	/// Makes the object "Data" once and returns its component.
	/// </summary>
	public static Data Init()
	{
		if (instance == null) {
			GameObject obj = new GameObject("Data");
			instance = obj.AddComponent<Data>();
			DontDestroyOnLoad(obj);
		}
		return instance;
	}

	private static string SavePath()
	{
		return Path.Combine(Application.persistentDataPath, SaveFile);
	}

	public void Save()
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(SavePath(), JsonUtility.ToJson(this));
	}

	public void LoadData()
	{
		string path = SavePath();
		if (File.Exists(path)) {
			JsonUtility.FromJsonOverwrite(File.ReadAllText(path), this);
		} else {
			NewGame();
		}
	}

	/// <summary>
	/// The new game: only HARVEST registered, the main dog (worker 0) and no part-timers.
	/// </summary>
	private void NewGame()
	{
		coin = StartCoin;
		total_coin = 0;
		main_id = 0;
		main_area = AreaData.eArea.HARVEST;
		main_place = ePlace.WORK_AREA;
		lang = eLang.Ja;
		opening = 0;
		no_ads = false;
		purchase = new int[1];
		interstitial_count = 0;
		interstitial_flag = false;
		running_time = 0;
		system_time = DateTime.Now.Ticks;

		store_data = new StoreData[AreaMax];
		for (int i = 0; i < AreaMax; ++i) {
			StoreData store = new StoreData();
			store.reg = (i == (int)AreaData.eArea.HARVEST) ? 1 : 0;
			for (int k = 0; k < store.color.Length; ++k) {
				store.color[k] = Color.white;
			}
			for (int k = 0; k < PlateMax; ++k) {
				store.plates[k] = new StoreData.Plate();
			}
			for (int k = 0; k < DishMax; ++k) {
				store.fridge.dishes.Add(new StoreData.Dish());
			}
			store_data[i] = store;
		}

		worker = new List<Worker>();
		for (int i = 0; i < WorkerMax; ++i) {
			worker.Add(new Worker());
		}
		worker[main_id].place = ePlace.WORK_AREA;

		villa_data = new VillaData();

		mission = new MissionData[MissionData.ItemMax.Length];
		for (int i = 0; i < mission.Length; ++i) {
			mission[i] = new MissionData(MissionData.ItemMax[i]);
		}

		// The starting furniture layout is the scene Manager's (SetDefaultFurniture).
		Manager m = Manager.GetSceneManager();
		if (m != null) {
			m.SendMessage("SetDefaultFurniture");
		}
	}

	/// <summary>
	/// The unpaid version's restriction follows the purchases: ads go only once purchase[0] is paid.
	/// </summary>
	public void SetRestrict()
	{
		no_ads = purchase[0] == 1;
	}

	/// <summary>
	/// The one scrolled list, the mission list, builds its ScrollData itself from
	/// MissionData.ItemMax (UIMission.Init), so the data has none of its own to build.
	/// </summary>
	public void CreateScrollData()
	{
	}

	public eLang Lang()
	{
		return lang;
	}

	// ---- Place and time ----
	public void SetMainArea(AreaData.eArea area)
	{
		main_area = area;
	}

	public void SetMainPlace(ePlace place)
	{
		main_place = place;
	}

	/// <summary>
	/// Every PresentInterval seconds of play in a store, a present box offers the loaded video
	/// for coins (Manager.SetPresentBox; one at a time).
	/// </summary>
	public void SetRunningTime(int time)
	{
		running_time = time;
		Manager m = Manager.GetSceneManager();
		if (running_time % PresentInterval == 0 && m.scene_type == Manager.SceneType.Store && AdManager.IsVideoLoadCompleted())
		{
			Territory territory = m.GetDefaultTerritory();
			m.SetPresentBox(m.transform.InverseTransformPoint(territory.transform.position), territory);
		}
	}

	public void SetSystemTime()
	{
		system_time = DateTime.Now.Ticks;
	}

	/// <summary>
	/// Whole seconds since SetSystemTime.
	/// </summary>
	public int GetSystemDiffTime()
	{
		return (int)((DateTime.Now.Ticks - system_time) / TimeSpan.TicksPerSecond);
	}

	// ---- Coins and ads ----
	public void SetCoinCount(int coin)
	{
		this.coin = coin;
	}

	/// <summary>
	/// Adds earned coins to the all-time total.
	/// </summary>
	public void SetTotalCoin(int coin)
	{
		total_coin += coin;
	}

	public void InterstitialCount()
	{
		++interstitial_count;
	}

	public void InterstitialCountReset()
	{
		interstitial_count = 0;
	}

	public void InterstitialFlag(bool flag)
	{
		interstitial_flag = flag;
	}

	// ---- Missions ----
	public int MissionAchievement(MissionData.CategoryType category, int item_id)
	{
		return mission[(int)category].achievement[item_id];
	}

	/// <summary>
	/// Marks the item achieved; true when it was not before.
	/// </summary>
	public bool SetMissionAchievement(MissionData.CategoryType category, int item_id)
	{
		int[] achievement = mission[(int)category].achievement;
		if (achievement[item_id] == 1) {
			return false;
		}
		achievement[item_id] = 1;
		return true;
	}

	// ---- Layout ----
	/// <summary>
	/// The area's layout slot, or null when the slot is empty.
	/// </summary>
	public LayoutInfo GetFurnitureLayoutData(AreaData.eArea area, int slot)
	{
		return LayoutSlot(layout_furniture_data.areas[(int)area], slot);
	}

	/// <summary>
	/// The villa's layout slot, or null when the slot is empty.
	/// </summary>
	public LayoutInfo GetFurnitureLayoutData(int slot)
	{
		return LayoutSlot(layout_furniture_data.villas[0], slot);
	}

	private static LayoutInfo LayoutSlot(LayoutAreaInfo area, int slot)
	{
		if (area == null) {
			return null;
		}
		LayoutInfo info = area.info[slot];
		return (info != null && info.unique_id != -1) ? info : null;
	}

	// ---- Stores ----
	public void SetStockSales(AreaData.eArea area, int sales)
	{
		store_data[(int)area].stock_sales = sales;
	}

	public void SetUseKitchen(int area, int plate_id, int chara_id)
	{
		store_data[area].plates[plate_id].use_chara = chara_id;
	}

	/// <summary>
	/// Sets the plate's crepe state and tells the wagon on show (CrepeManager.Changed).
	/// </summary>
	public void SetCrepeState(int area, int plate_id, StoreData.Crepe.eState state)
	{
		StoreData.Crepe crepe = store_data[area].plates[plate_id].cook_crepe;
		StoreData.Crepe.eState old_state = crepe.state;
		crepe.state = state;
		CrepeManager.Changed(store_data[area], plate_id, old_state);
	}

	public void SetCrepeTopping(int area, int plate_id, eFoodType food_type)
	{
		store_data[area].plates[plate_id].cook_crepe.food_type = food_type;
	}

	public void SetState(AreaData.eArea area, int customer_id, StoreData.Customer.eState state)
	{
		store_data[(int)area].GetCustomer(customer_id).state = state;
	}

	public void SetRequestFood(AreaData.eArea area, int customer_id, eFoodType food_type)
	{
		store_data[(int)area].GetCustomer(customer_id).request_food = food_type;
	}

	/// <summary>
	/// The rosters of the five areas, from the jobs field.
	/// </summary>
	public void SaveParttimer(List<int>[] parttimers)
	{
		for (int i = 0; i < store_data.Length; ++i) {
			store_data[i].visit_parttimer = new List<int>(parttimers[i]);
		}
	}

	// ---- Workers ----
	/// <summary>
	/// A worker's holiday starts on GO_VILLA and ends when it leaves GO_VILLA/VILLA; an open jobs
	/// field shows it (FieldJobs.NotifyStartHoliday / NotifyFinishedHoliday).
	/// </summary>
	public void SetState(int chara_id, ParttimeManager.eState state)
	{
		bool holiday = IsHoliday(worker[chara_id].state);
		worker[chara_id].state = state;
		if (holiday != IsHoliday(state) && UI.IsOpenJobsField()) {
			FieldJobs jobs = (FieldJobs)UI.GetField();
			if (holiday) {
				jobs.NotifyFinishedHoliday(chara_id);
			} else {
				jobs.NotifyStartHoliday(chara_id);
			}
		}
	}

	private static bool IsHoliday(ParttimeManager.eState state)
	{
		return state == ParttimeManager.eState.GO_VILLA || state == ParttimeManager.eState.VILLA;
	}

	public void SetWorkPlace(int chara_id, ePlace place)
	{
		worker[chara_id].place = place;
	}

	/// <summary>
	/// A worker hired to a store (WORK_AREA) is at it (VISIT_AREA) once it is no longer preparing.
	/// </summary>
	public void SetPreparing(int chara_id, bool preparing)
	{
		worker[chara_id].preparing = preparing;
		if (!preparing && worker[chara_id].place == ePlace.WORK_AREA) {
			worker[chara_id].place = ePlace.VISIT_AREA;
		}
	}

	public void AddCharacterHunger(int chara_id, int value)
	{
		AddStatus(chara_id, 0, value);
	}

	public void AddCharacterSleepiness(int chara_id, int value)
	{
		AddStatus(chara_id, 1, value);
	}

	public void AddCharacterCleanliness(int chara_id, int value)
	{
		AddStatus(chara_id, 2, value);
	}

	private void AddStatus(int chara_id, int index, int value)
	{
		int[] status = worker[chara_id].status;
		status[index] = Mathf.Clamp(status[index] + value, 0, StatusMax);
	}

	public void AddCharacterMotivation(int chara_id, int value)
	{
		Worker w = worker[chara_id];
		w.motivation = Mathf.Clamp(w.motivation + value, 0, MotivationMax);
	}

	public void ResetCharacterActionCount(int chara_id, int count)
	{
		worker[chara_id].turn_count = count;
	}

	public void DecreaseCharacterActionCount(int chara_id)
	{
		--worker[chara_id].turn_count;
	}

	public void SetFarmingExp(int chara_id, int value)
	{
		worker[chara_id].skill[2].AddExp(value);
	}

	public void SetFlyerExp(int chara_id, int value)
	{
		worker[chara_id].skill[1].AddExp(value);
	}

	public void AddBasket(int chara_id, eFoodType food_type)
	{
		worker[chara_id].harvest.Add(food_type);
	}

	public void ClearBasket(int chara_id)
	{
		worker[chara_id].harvest.Clear();
	}
}
