/*
 * Sets up and runs one game scene (a store wagon or a villa, among others) and gives the rest of
 * the game static access to it. Awake loads the shared Data once per process, starts the
 * subsystems and, only when this scene matches the saved main place, builds territories,
 * furniture, colours, dogs and customers, runs the offline catch-up and sets running; otherwise it
 * sends Loading to the saved place. While running, Update re-sorts layer order and depth at most
 * every SortingLimit seconds. Static methods look through an open Field first and then the scene
 * to find, create or feed characters and crepe plates. Pause, Resume and OnApplicationPause
 * measure time away, and a long absence reloads the wagon scene so Init catches up.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class Manager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Init from the process-wide Data, which Data.Init reuses after it is first
	/// created.
	/// </summary>
	[HideInInspector]
	public Data data;
	[HideInInspector]
	public ParttimeManager parttime_mg;
	[HideInInspector]
	public CustomerManager customer_mg;
	/// <summary>
	/// Set in Init by any Manager whose scene_type is not Field, so a Field-type Manager leaves the
	/// previous instance in place; every static member reads this.
	/// </summary>
	protected static Manager instance;
	/// <summary>
	/// Static, so it survives scene reloads; it stays true until the first complete Init of the
	/// process, which then forces the catch-up and the wagon appearance.
	/// </summary>
	private static bool first_time = true;
	public enum SceneType
	{
		/// <summary>
		/// None is -1 so that Store, Field, Villa and Puzzle take 0 to 3 and Max equals 4.
		/// </summary>
		None = -1,

		Store,
		Field,
		Villa,
		Puzzle,
		
		Max
	}
	public SceneType scene_type = SceneType.None;
	public Data.AreaData.eArea area;
	public Data.eVillaType villa;
	public List<Territory> territories = new List<Territory>();
	/// <summary>
	/// Indexed by (int)Territory.Type and filled in SetTerritory; any slot without a territory in
	/// the scene stays null, so GetTerritory returns null for it.
	/// </summary>
	protected Territory[] territory_set = new Territory[33];
	/// <summary>
	/// Starting sortingOrder handed to the first territory; last_order_in_layer keeps the value
	/// reached after all territories, before speeches, and the coin effect draws at it.
	/// </summary>
	public int base_order_in_layer = 10;
	[HideInInspector]
	public int last_order_in_layer = 0;

	public List<Character> dogs = new List<Character>();
	public List<Character> customers = new List<Character>();

	public Character main_dog;
	/// <summary>
	/// Reused by SetPositionZ so each re-sort only clears and refills it.
	/// </summary>
	private List<Character> z_sort_list = new List<Character>();

	/// <summary>
	/// Init sets this to SortingLimit so the first running Update sorts at once.
	/// </summary>
	private float sort_elapsed_time;
	private const float SortingLimit = 0.05f;
	public TouchManager tm;
	/// <summary>
	/// Territories minus Carry, LightLower and LightUpper, built in SetTerritory and returned by
	/// GetTerritoryList.
	/// </summary>
	public List<Territory> after_move_territory = new List<Territory>();
	private bool running;
	/// <summary>
	/// Static; true from the start of ReStartApplication until RestoreWagonCharacter finishes, and
	/// cleared again on an app pause.
	/// </summary>
	public static bool restart;
	/// <summary>
	/// Recomputed on every present-box touch and read back when the coin video completes.
	/// </summary>
	private static int PresentCoin = 200;
	public Furniture required_shower;
	public Furniture required_bed;
	public AdManager ad;
	public Purchaser purchaser;
	private float running_elapsed_time;
	private const int FountainFlowerMax = 14;
	/// <summary>
	/// One list per position in the sorted territories list; SetOrderInLayer gives territories[i]
	/// its order and then each territory in post_set_territory[i], so the id passed to
	/// AddPostOrderInLayer must be such a position.
	/// </summary>
	private List<Territory>[] post_set_territory;
	private List<UnityEngine.Events.UnityAction<int>> resume_callback = new List<UnityEngine.Events.UnityAction<int>>();
	/// <summary>
	/// DateTime ticks taken in Pause; Resume turns the gap into whole seconds.
	/// </summary>
	private long pause_time;
	/// <summary>
	/// Static so it survives the reload started by OnApplicationPause; it holds the bucketed value
	/// from GetDifftime until Init consumes it and sets it back to 0.
	/// </summary>
	static private int diff_time=0;
	public bool onApplicationPause;
	public bool dont_back_key;
	/// <summary>
	/// Given sorting orders after every territory; entries that compare equal to null are pruned in
	/// SetOrderInLayer.
	/// </summary>
	private List<Speech> speeches = new List<Speech>();

	void Awake ()
	{
		Init ();
	}

	private void Init ()
	{
		// Frees assets the previous scene left unreferenced before this scene loads its own.
		Resources.UnloadUnusedAssets();
		
		if (scene_type != SceneType.Field) {
			instance = this;
		}
		
		// Checked before Data.Init, which creates the data; saved data is loaded from storage only
		// when this call created it, not when it was reused after a reload.
		bool already_init = Data.IsInitialized ();
		data = Data.Init ();
		
		if (!already_init) {
			data.LoadData ();
		}
		
		data.SetRestrict ();
		
		if (data.main_id == -1) {
			data.main_id = 0;
		}
		
		Tutorial.Init (this);
		Sound.Init (data);
		ad = AdManager.Init (this);
		purchaser = Purchaser.Init (this);
		tm = GetComponent<TouchManager> ();
		tm.Init ();
		// SetStore runs before InitLoading and sets main place and main area for Store and Villa
		// scenes, so InitLoading lets those two through and redirects other scene types to the
		// saved place.
		SetStore (area);
		
		// Everything below runs only when this scene is the saved main place; otherwise Loading is
		// already moving to that place and touch input is ignored.
		if (InitLoading ()) {
			PrefabData.Init ();
			Boot.InitExteriorObj (data.no_ads);
			AdManager.LoadVideo ();
			customer_mg = CustomerManager.Init(this);
			parttime_mg = ParttimeManager.Init(this);
			GetComponent<FixUI> ().Init ();
			Price.Init ();
			CameraObject.Init ();
			MaterialData.Init ();
			SpriteCharacter.Init ();
			SpriteClothes.Init ();
			SpriteCommon.Init ();
			FurnitureData.Init ();
			DateManager.Init (this);
			
			if (scene_type == SceneType.Store) {
				CrepeManager.Init (data, data.store_data [(int)area]);
			}

			LinkEvent.Init (data);
			Services.Init (this);
			Character.Init ();
			UI.Init (this, Manager.SceneType.None);
			UI.SetUIButton (UI.NoAds);
			data.CreateScrollData ();
			// Must precede RestoreLayout, RestoreColor and RestoreDogs, which look up territories
			// through territory_set.
			SetTerritory ();
			sort_elapsed_time = SortingLimit;
			
			if (scene_type == SceneType.Store && area == Data.AreaData.eArea.TOWN) {
				SetFountain ();
			}
			
			RestoreLayout ();
			RestoreColor ();
			RestoreDogs ();
			if (Tutorial.IsAchieved(Data.MissionData.CategoryType.Lifework,2)) {
				// Catch-up runs only once the Lifework mission 2 is achieved, and only on the
				// first Init of the process or when a resume left diff_time at 60 or above.
				// Otherwise the else branch only collects stock sales.
				if (first_time || diff_time >= 60) {
					// A first launch arrives here with diff_time 0, so the gap is read from the
					// saved system time; a resume already stored the bucketed value.
					if (diff_time <= 0) {
						diff_time = GetDifftime ();
					}
					ReStartApplication (diff_time);
					// Cleared so the next reload does not replay the same absence.
					diff_time = 0;
					parttime_mg.SetAllWorkerStateNone (data.main_area);
					parttime_mg.RemoveKitchenAllWorker (data.main_area);
				} else {
					for(int i = 0; i < Data.AreaMax; ++i) {
						if (data.store_data[i].reg == 1) {
							ParttimeManager.GetStockSales((Data.AreaData.eArea)i);
						}
					}
				}
			}
			RestoreWagonCharacter();

			if (data.main_place == Data.ePlace.WORK_AREA) {
				Sound.PlayBgm (area);
			} else if (data.main_place == Data.ePlace.VILLA_AREA) {
				Sound.PlayBgm (villa);
			}
			
			Sound.SetBgmNormal ();
			
			// The wagon arrival plays on the first Init of the process or when the store's
			// first_appearance flag is 1.
			if (first_time || data.store_data [(int)area].first_appearance == 1) {
				AppearanceWagon();
			}
			
			// Update starts sorting only from here, so a scene that was redirected never sorts.
			running = true;
			first_time = false;
		}
	}
	
	/// <summary>
	/// For a Store scene, starts Loading on the Wagon scene for this area, and for a Villa scene on
	/// the Villa scene; returns false after sending Loading to the saved place, and true when this
	/// scene already is that place or the saved place is neither work nor villa.
	/// </summary>
	private bool InitLoading ()
	{
		if (scene_type == SceneType.Store) {
			Loading.Init (Loading.Scene.Wagon, (int)area);
		} else if (scene_type == SceneType.Villa) {
			Loading.Init (Loading.Scene.Villa);
		}
		
		if (data.main_place == Data.ePlace.WORK_AREA) {
			if (scene_type != SceneType.Store || area != data.main_area) {
				tm.SetMode (TouchManager.Ignore);
				Loading.Next (Loading.Scene.Wagon, (int)data.main_area);
				return false;
			}
		} else if (data.main_place == Data.ePlace.VILLA_AREA) {
			if (scene_type != SceneType.Villa) {
				tm.SetMode (TouchManager.Ignore);
				Loading.Next (Loading.Scene.Villa);
				return false;
			}
		}
		
		return true;
	}
		
	/// <summary>
	/// Records the area, makes a Store scene the work area and main area or a Villa scene the villa
	/// area, and saves; other scene types only save.
	/// </summary>
	void SetStore (Data.AreaData.eArea area)
	{
		this.area = area;
		if (scene_type == SceneType.Store) {
			data.SetMainPlace (Data.ePlace.WORK_AREA);
			data.SetMainArea (area);
		} else if (scene_type == SceneType.Villa) {
			data.SetMainPlace (Data.ePlace.VILLA_AREA);
		}
		data.Save ();
	}
	/// <summary>
	/// Rebuilds an existing dog from its saved clothes and gives it the default territory as both
	/// its normal and its safety territory.
	/// </summary>
	void SetDog (Character dog)
	{
		Data.Worker worker_data = data.worker [dog.id];
		dog.Init (this, Character.Type.Dog, dog.id, worker_data.clothes.head, worker_data.clothes.tops, worker_data.clothes.bottoms, false);
		dog.SetTerritory (GetDefaultTerritory ());
		dog.SetSafetyTerritory (GetDefaultTerritory ());
	}
	
	/// <summary>
	/// Clothes are added before SetGraphics so the first draw shows them, and the territory is set
	/// before SetFirstPos, which reads dog.territory.
	/// </summary>
	protected virtual Character CreateDog (int id)
	{
		Character dog = Character.Create (this, Character.Type.Dog, id);
		dog.AddClothesHead (data.worker [id].clothes.head);
		dog.AddClothesTops (data.worker [id].clothes.tops);
		dog.AddClothesBottoms (data.worker [id].clothes.bottoms);
		dog.SetGraphics ();
		dog.SetTerritory (GetDefaultTerritory ());
		SetFirstPos(dog);
		return dog;
	}
	
	/// <summary>
	/// The main dog lives in main_dog, not in dogs; each visiting part-timer of this store goes
	/// into dogs and is disabled while its worker record says it is at the villa.
	/// </summary>
	protected virtual void RestoreDogs ()
	{
		main_dog = CreateDog (data.main_id);
		main_dog.name = "main_" + main_dog.name;
		for (int i = 0; i < data.store_data[(int)area].visit_parttimer.Count; ++i) {

			Character dog = CreateDog (data.store_data [(int)area].visit_parttimer [i]);
			if(data.worker[dog.id].place == Data.ePlace.VILLA_AREA) {
				dog.SetEnabled(false);
			}
			dogs.Add (dog);
		}
	}
	/// <summary>
	/// Looks for a safety point inside the outline of the dog's territory, passing 10 to
	/// GetSafetyPoint; if none is found the dog walks in by the appear route instead of being
	/// placed.
	/// </summary>
	public void SetFirstPos(Character dog)
	{
		Utils.Corner corner = dog.territory.OutlineTerritory();
		Vector2 result = Vector2.zero;
		if (dog.GetSafetyPoint(corner , 10, ref result)) {
			Utils.SetPosition(dog.transform , result);
		} else {
			SetAppearRoute(dog);
		}
	}

	/// <summary>
	/// Sends the dog first to the Flyers position and then sets its purpose to the Wagon.
	/// </summary>
	protected virtual void SetAppearRoute(Character dog)
	{
		dog.SetPurposePos (Target.Purpose.Flyers, Route.SpecificID.None);
		dog.SetPurpose (Target.Purpose.Wagon, Route.SpecificID.None, false);
	}

	/// <summary>
	/// Takes the work-area layout of this area or the villa layout, one entry for each slot up to
	/// SlotMax, and creates the furniture without attaching anything.
	/// </summary>
	void RestoreLayout ()
	{
		for (int i = 0; i < Data.LayoutAreaInfo.SlotMax; ++i) {
			Data.LayoutInfo layout = null;
			if (data.main_place == Data.ePlace.WORK_AREA) {
				layout = data.GetFurnitureLayoutData (area, i);
			} else {
				layout = data.GetFurnitureLayoutData (i);
			}
			
			if (layout != null) {
				Furniture.Create (this, layout.type, layout.id, layout.dir, layout.pos, layout.territory_id, layout.unique_id, layout.reference_unique_id, false);
			}
		}
		
		// Done in a second pass because a piece can refer to one created in a later slot; the
		// reference is looked up only among furniture of the same territory, and a missing
		// reference or spot leaves the piece unattached.
		foreach (Territory territory in territories) {
			foreach (Furniture furniture in territory.furnitures) {
				if (furniture.reference_unique_id != -1) {
					Furniture reference = territory.furnitures.Find (other => other.unique_id == furniture.reference_unique_id);
					if (reference != null) {
						Furniture.Spot spot = furniture.GetFitInSpot (reference);
						if (spot != null) {
							furniture.PutSpot (spot);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Replaces the whole saved layout: every area, or only the first villa, gets SlotMax empty
	/// slots, and every slot index is listed in unreg_unique_id.
	/// </summary>
	void SetDefaultFurniture ()
	{
		data.layout_furniture_data = new Data.LayoutFurnitureData ();
		if (data.main_place == Data.ePlace.WORK_AREA) {
			for (int i = 0; i < Data.AreaMax; ++i) {
				data.layout_furniture_data.areas [i] = new Data.LayoutAreaInfo ();
				for (int k = 0; k < Data.LayoutAreaInfo.SlotMax; ++k) {
					data.layout_furniture_data.areas [i].info [k] = new Data.LayoutInfo ();
					data.layout_furniture_data.areas [i].unreg_unique_id.Add (k);
				}
			}
			
			// Only the HARVEST area gets starting furniture: five pieces placed in territory 4 and
			// three lights placed in territory 0, each given an id from GetUniqueId.
			if (area == Data.AreaData.eArea.HARVEST) {
				int id = data.layout_furniture_data.GetUniqueId (area);
				data.layout_furniture_data.areas [(int)area].info [id] = new Data.LayoutInfo (id, Furniture.Type.Chair, 1, Entity.Dir.Down, new Vector2 (0.19f, 0.78f), 4, -1);
				
				id = data.layout_furniture_data.GetUniqueId (area);
				data.layout_furniture_data.areas [(int)area].info [id] = new Data.LayoutInfo (id, Furniture.Type.Carpet, 0, Entity.Dir.Down, new Vector2 (0.15f, 0.23f), 4, -1);
				
				id = data.layout_furniture_data.GetUniqueId (area);
				data.layout_furniture_data.areas [(int)area].info [id] = new Data.LayoutInfo (id, Furniture.Type.Bed, 0, Entity.Dir.Left, new Vector2 (-0.09f, -0.23f), 4, -1);
				
				id = data.layout_furniture_data.GetUniqueId (area);
				data.layout_furniture_data.areas [(int)area].info [id] = new Data.LayoutInfo (id, Furniture.Type.Fridge, 1, Entity.Dir.Down, new Vector2 (-0.18f, 0.81f), 4, -1);
				
				id = data.layout_furniture_data.GetUniqueId (area);
				data.layout_furniture_data.areas [(int)area].info [id] = new Data.LayoutInfo (id, Furniture.Type.Shower, 0, Entity.Dir.Down, new Vector2 (0.28f, -0.24f), 4, -1);

				id = data.layout_furniture_data.GetUniqueId (area);
				data.layout_furniture_data.areas [(int)area].info [id] = new Data.LayoutInfo (id, Furniture.Type.Light, 0, Entity.Dir.Down, new Vector2 (-0.68f, -1.25f), 0, -1);

				id = data.layout_furniture_data.GetUniqueId (area);
				data.layout_furniture_data.areas [(int)area].info [id] = new Data.LayoutInfo (id, Furniture.Type.Light, 0, Entity.Dir.Down, new Vector2 (-0.55f, 0.78f), 0, -1);

				id = data.layout_furniture_data.GetUniqueId (area);
				data.layout_furniture_data.areas [(int)area].info [id] = new Data.LayoutInfo (id, Furniture.Type.Light, 0, Entity.Dir.Down, new Vector2 (0.75f, -1.26f), 0, -1);
			}
		} else {
			for (int i = 0; i < 1; ++i) {
				data.layout_furniture_data.villas [i] = new Data.LayoutAreaInfo ();
				for (int k = 0; k < Data.LayoutAreaInfo.SlotMax; ++k) {
					data.layout_furniture_data.villas [i].info [k] = new Data.LayoutInfo ();
					data.layout_furniture_data.villas [i].unreg_unique_id.Add (k);
				}
			}
		}
	}
	
	/// <summary>
	/// Looks up children named by the furniture type plus "_0", "_1" and so on up to 9 and stops at
	/// the first missing index, so the numbering must have no gaps; inactive children are skipped
	/// without ending the loop.
	/// </summary>
	protected void SetFurniture (Furniture.Type type, bool spot_enabled, bool region_enabled, Territory territory)
	{
		for (int i = 0; i < 10; ++i) {
			Transform tra = transform.Find (Converter.FurnitureStr (type) + "_" + i);
			if (tra == null) {
				break;
			}
			Furniture furniture = tra.GetComponent<Furniture> ();
			if (furniture.gameObject.activeSelf) {
				SetFurniture (furniture, spot_enabled, region_enabled, territory);
			}
		}
	}
	
	/// <summary>
	/// Init must come first; the region is built with init_spots before the territory is set, and
	/// routes, enabled flags and the touch collider are set up after that.
	/// </summary>
	protected void SetFurniture (Furniture furniture, bool spot_enabled, bool region_enabled, Territory territory,bool init_spots = true)
	{
		furniture.Init (this, furniture.type, furniture.id);
		furniture.SetSortList ();
		furniture.SetRegion (init_spots);
		furniture.SetTerritory (territory);
		furniture.SetRoute ();
		furniture.SetSpotEnabled (spot_enabled);
		furniture.SetRegionEnabled (region_enabled);
		furniture.SetTouchCollider ();
	}
	
	/// <summary>
	/// Only the work area restores colours here, one for each of parts 0 to 4, taken from the store
	/// data of this area.
	/// </summary>
	void RestoreColor ()
	{
		if (data.main_place == Data.ePlace.WORK_AREA) {
			for (int i = 0; i < 5; ++i) {
				ChangeColor (i, data.store_data [(int)area].color [i]);
			}
		}
	}
	
	/// <summary>
	/// The Wagon territory must exist in the work area, while WagonWindow and WagonUpper are
	/// painted only when present; in the villa, both the house and the house front are cast and
	/// painted.
	/// </summary>
	public void ChangeColor (int parts, Color color)
	{
		if (data.main_place == Data.ePlace.WORK_AREA) {
			((TerritoryWagon)GetTerritory (Territory.Type.Wagon)).SetColor ((Data.StoreData.WagonColorParts)parts, color);
			TerritoryWagon wagon = ((TerritoryWagon)GetTerritory (Territory.Type.WagonWindow));
			if (wagon != null) {
				wagon.SetColor ((Data.StoreData.WagonColorParts)parts, color);
			}
			wagon = ((TerritoryWagon)GetTerritory (Territory.Type.WagonUpper));
			if (wagon != null) {
				wagon.SetColor ((Data.StoreData.WagonColorParts)parts, color);
			}
		} else {
			((TerritoryVillaHouse)GetTerritory (Territory.Type.VillaHouse)).SetColor ((Data.VillaData.ColorParts)parts, color);
			((TerritoryVillaHouse)GetTerritory (Territory.Type.VillaHouseFront)).SetColor ((Data.VillaData.ColorParts)parts, color);
		}
	}
	
	/// <summary>
	/// post_set_territory is sized to the territory count; sorting by ascending id makes list
	/// position follow id, and every territory is initialized and registered in territory_set
	/// before any SpredRoute runs.
	/// </summary>
	protected void SetTerritory ()
	{
		post_set_territory = new List<Territory> [territories.Count];
		for (int i = 0; i < post_set_territory.Length; ++i) {
			post_set_territory [i] = new List<Territory> ();
		}
		
		territories.Sort ((a, b) => { return a.id - b.id; });
		
		foreach (Territory territory in territories) {
			territory.Init (this);
			territory_set [(int)territory.type] = territory;
		}
		
		foreach (Territory territory in territories) {
			territory.SpredRoute ();
		}
		
		// List.Remove returns false for a territory type this scene lacks, so those removals then
		// do nothing.
		after_move_territory = new List<Territory> (territories);
		after_move_territory.Remove (GetTerritory (Territory.Type.Carry));
		after_move_territory.Remove (GetTerritory (Territory.Type.LightLower));
		after_move_territory.Remove (GetTerritory (Territory.Type.LightUpper));
	}

	/// <summary>
	/// Sorting happens only while running, at most once per SortingLimit, while running time and
	/// the back key are handled on every frame, paused or not.
	/// </summary>
	void Update ()
	{
		if (running) {
			sort_elapsed_time += Time.deltaTime;
			if (sort_elapsed_time >= SortingLimit) {
				SetOrderInLayer ();
				SetPositionZ ();
			}
		}
		SetRunningTime ();
		BackKey ();
	}
	
	/// <summary>
	/// Counts whole seconds; resetting to 0 drops any overshoot, so frames adding up to 1.03 s add
	/// one second and lose 0.03 s.
	/// </summary>
	private void SetRunningTime ()
	{
		running_elapsed_time += Time.deltaTime;
		if (running_elapsed_time >= 1.0f) {
			data.SetRunningTime (data.running_time + 1);
			running_elapsed_time = 0.0f;
		}
	}
	
	/// <summary>
	/// Runs only on Android; Escape fires on key release, but Menu fires on every frame while it is
	/// held.
	/// </summary>
	protected void BackKey ()
	{
		if (Application.platform == RuntimePlatform.Android) {
			if (Input.GetKeyUp (KeyCode.Escape) || Input.GetKey (KeyCode.Menu)) {
				_backKey ();
			}
		}
	}
	
	/// <summary>
	/// Requires a child named "Fountain" and children "FlowerBed_1" to "FlowerBed_14"; each is set
	/// up in the Outside territory with its region enabled and its spots disabled.
	/// </summary>
	private void SetFountain ()
	{
		Transform tra = transform.Find ("Fountain");
		Furniture furniture = tra.GetComponent<Furniture> ();
		SetFurniture (furniture, false, true, GetTerritory (Territory.Type.Outside), true);
		
		for (int i = 0; i < FountainFlowerMax; ++i) {
			tra = transform.Find ("FlowerBed_" + (i + 1));
			furniture = tra.GetComponent<Furniture> ();
			SetFurniture (furniture, false, true, GetTerritory (Territory.Type.Outside), true);
		}
	}
	
	public static Manager GetSceneManager ()
	{
		return instance;
	}
	
	/// <summary>
	/// True only in a Store scene in the HARVEST, TOWN or HARBOR area while the wagon is in any
	/// state other than Running.
	/// </summary>
	public static bool IsWagonAppearance ()
	{
		if (instance != null && instance.scene_type == SceneType.Store) {
			if (instance.area == Data.AreaData.eArea.HARVEST || instance.area == Data.AreaData.eArea.TOWN || instance.area == Data.AreaData.eArea.HARBOR) {
				return ((TerritoryWagon)instance.GetTerritory (Territory.Type.Wagon)).state != TerritoryWagon.State.Running;
			}
		}
		return false;
	}
	
	/// <summary>
	/// With a Field open, only FreeCooking, Flyers and the harvest range from HarvestStrawberry to
	/// HarvestMushroom create characters there, each masked for the field, while any other field
	/// type returns null; without a field, an existing scene dog with the same type and id is
	/// reused.
	/// </summary>
	public static Character AddCharacter (Character.Type type, int id, Target.Purpose purpose)
	{
		Character character = null;
		if (instance != null) {
			Field field = UI.GetField ();
			if (field != null) {
				if (field.type == Field.Type.FreeCooking) {
					character = field._addCharacter (type, id, purpose);
					character.FieldCookingMask ();
				}else if (field.type == Field.Type.Flyers) {
					character = field._addCharacter(type, id, purpose);
					character.FieldMask();
				} else if (field.type >= Field.Type.HarvestStrawberry && field.type <= Field.Type.HarvestMushroom) {
					character = field._addCharacter (type, id, purpose);
					character.FieldMask ();
				}
			} else {
				character = instance._getCharacter (type, id);
				if (character == null) {
					character = instance._addCharacter (type, id, purpose);
				}
			}
		}
		return character;
	}
	
	/// <summary>
	/// Uses the field only during FreeCooking for a customer whose state qualifies; otherwise the
	/// scene creates the character or returns the existing one and adds it to customers.
	/// </summary>
	public static Character AddCharacter (int customer_id, Character.Type type, int id, Clothes.Set clothes, Target.Purpose purpose)
	{
		Character character = null;
		if (instance != null) {
			Field field = UI.GetField ();
			Data.StoreData.Customer customer = CustomerManager.GetCustomer(instance.data.main_area, customer_id);
			if (field != null && field.type == Field.Type.FreeCooking && customer.state >= Data.StoreData.Customer.eState.BAKED && customer.state >= Data.StoreData.Customer.eState.FIXED) {
				character = field._addCharacter (customer_id, type, id, clothes, purpose);
				character.FieldMask ();
			} else {
				character = instance._addCharacter (customer_id, type, id, clothes, purpose);
				instance.customers.Add (character);
			}
		}
		return character;
	}
	
	/// <summary>
	/// The open Field is searched first and the scene is searched when the field has no match.
	/// </summary>
	public static Character GetCharacter (Character.Type type, int id)
	{
		Character c = null;
		if (instance != null) {
			Field field = UI.GetField ();
			if (field != null) {
				c = field._getCharacter (type, id);
			}
			if (c == null) {
				c = instance._getCharacter (type, id);
			}
		}
		return c;
	}
	
	public static Character GetCharacter (int customer_id)
	{
		Character c = null;
		if (instance != null) {
			Field field = UI.GetField ();
			if (field != null) {
				c = field._getCharacter (customer_id);
			}
			if (c == null) {
				c = instance._getCharacter (customer_id);
			}
		}
		return c;
	}

	/// <summary>
	/// Returns an existing dog with the same type and id, so repeated calls do not create
	/// duplicates.
	/// </summary>
	public virtual Character _addCharacter (Character.Type type, int id, Target.Purpose purpose)
	{
		Character character = _getCharacter (type, id);
		if (character == null) {
			character = Character.Create (this, type, id);
			character.SetTerritory (GetDefaultTerritory());
			character.SetPurposePos (purpose);
			character.SetGraphics ();
		}
		return character;
	}
	
	public virtual Character _addCharacter (int customer_id, Character.Type type, int id, Clothes.Set clothes, Target.Purpose purpose)
	{
		Character character = _getCharacter (customer_id);
		if (character == null) {
			character = Character.Create (this, type, id);
			character.SetCustomerId (customer_id);
			character.SetTerritory (GetDefaultTerritory());
			character.SetPurposePos (purpose);
			character.AddClothesHead (clothes.head);
			character.AddClothesTops (clothes.tops);
			character.AddClothesBottoms (clothes.bottoms);
			character.SetGraphics ();
		}
		return character;
	}
	
	/// <summary>
	/// Only characters in dogs are found, so main_dog is never removed here; the speech and
	/// furniture are released and the character leaves its territory before its GameObject is
	/// destroyed.
	/// </summary>
	public void RemoveCharacter (int id)
	{
		Character dog = dogs.Find (a => a.id == id);
		if (dog != null) {
			dog.RemoveSpeech ();
			dogs.Remove (dog);
			dog.ReleaseFurniture ();
			dog.territory.RemoveCharacter (dog);
			Destroy (dog.gameObject);
		}
	}

	public void RemoveCustomer (int customer_id)
	{
		Character customer = customers.Find (a => a.customer_id == customer_id);
		if (customer != null) {
			customer.RemoveSpeech ();
			customers.Remove (customer);
			customer.ReleaseFurniture ();
			customer.territory.RemoveCharacter (customer);
			Destroy (customer.gameObject);
		}
	}

	/// <summary>
	/// Searches dogs only; main_dog is found only if it is also in that list.
	/// </summary>
	public Character _getCharacter (Character.Type type, int id)
	{
		return dogs.Find (a => a.type == type && a.id == id);
	}

	public Character _getCharacter (int customer_id)
	{
		return customers.Find (a => a.customer_id == customer_id);
	}

	/// <summary>
	/// During FreeCooking the field's WagonCooking territory stands in for the scene wagon; the as
	/// cast yields null when the territory is not a TerritoryWagon.
	/// </summary>
	private static TerritoryWagon GetWagon()
	{
		if (instance != null) {
			Field field = UI.GetField ();
			if (field != null && field.type == Field.Type.FreeCooking) {
				return field.GetTerritory(Territory.Type.WagonCooking) as TerritoryWagon;
			} else {
				return instance.GetTerritory(Territory.Type.Wagon) as TerritoryWagon;
			}
		} else {
			return null;
		}
	}
	
	/// <summary>
	/// Shows or hides every piece of wagon furniture whose type is not None, together with the main
	/// dog and every dog.
	/// </summary>
	public void SetVisibilityFurniture (bool visibility)
	{
		Territory territory = null;
		
		if (area == Data.AreaData.eArea.HARVEST || area == Data.AreaData.eArea.TOWN || area == Data.AreaData.eArea.HARBOR) {
			territory = GetTerritory (Territory.Type.Wagon);
		}
		
		for (int i = 0; i < territory.furnitures.Count; ++i) {
			if (territory.furnitures [i].type != Furniture.Type.None) {
				territory.furnitures [i].SetVisibility (visibility);
			}
		}
		
		main_dog.SetEnabled (visibility);
		foreach (Character dog in dogs) {
			dog.SetEnabled (visibility);
		}
	}
	
	/// <summary>
	/// Hides the furniture and dogs, ignores touch and starts the first-appearance run on the wagon
	/// and on its window and upper layers where those exist.
	/// </summary>
	private void AppearanceWagon ()
	{
		SetVisibilityFurniture (false);
		tm.SetMode (TouchManager.Ignore);
		
		((TerritoryWagon)GetTerritory (Territory.Type.Wagon)).SetFirstAppearance ();
		TerritoryWagon wagon = ((TerritoryWagon)GetTerritory (Territory.Type.WagonWindow));
		if (wagon != null) {
			wagon.SetFirstAppearance ();
		}
		wagon = ((TerritoryWagon)GetTerritory (Territory.Type.WagonUpper));
		if (wagon != null) {
			wagon.SetFirstAppearance ();
		}
	}
	
	private void NotificationWagonState (TerritoryWagon.State state)
	{
		if (state == TerritoryWagon.State.Appearance) {
		} else if (state == TerritoryWagon.State.Arrival) {
		} else if (state == TerritoryWagon.State.PreOpen) {
		} else if (state == TerritoryWagon.State.Open) {
		} else if (state == TerritoryWagon.State.PostOpen) {
		}
	}
		
	/// <summary>
	/// This and the crepe methods below act on the plate whose index is plate_id, on the wagon
	/// GetWagon picks, and do nothing when no Manager instance exists.
	/// </summary>
	public static void BakingCrepe (int plate_id, int timer)
	{
		TerritoryWagon wagon = GetWagon();
		if (wagon != null) {
			wagon.crepes[plate_id].Baking(timer);
		}
	}
	
	public static void BakedCrepe (int plate_id, long baked_time)
	{
		TerritoryWagon wagon = GetWagon();
		if (wagon != null) {
			wagon.crepes[plate_id].Baked(baked_time);
		}
	}
	
	public static void CompleteCrepe (int plate_id,  Data.eFoodType food_type)
	{
		TerritoryWagon wagon = GetWagon();
		if (wagon != null) {
			wagon.crepes[plate_id].Complete(food_type);
		}
	}
	
	public static void BurntCrepe (int plate_id)
	{
		TerritoryWagon wagon = GetWagon();
		if (wagon != null) {
			wagon.crepes[plate_id].Burnt();
		}
	}
	
	/// <summary>
	/// The worker is looked up through the field first, then the scene, and may be null if no
	/// character matches.
	/// </summary>
	public static void TrashCrepe (int plate_id, Character.Type type, int id)
	{
		TerritoryWagon wagon = GetWagon();
		if (wagon != null) {
			Character worker = GetCharacter (type, id);
			wagon.crepes[plate_id].MoveToTrash(worker);
		}
	}
	
	public static void GiftCrepe (int plate_id, Character.Type type, int id, int customer_id)
	{
		TerritoryWagon wagon = GetWagon();
		if (wagon != null) {
			Character customer = GetCharacter (customer_id);
			Character worker = GetCharacter (type, id);
			wagon.crepes[plate_id].MoveToCustomer (worker, customer);
		}
	}
	
	public Territory GetTerritory (Territory.Type type)
	{
		return territory_set [(int)type];
	}
	
	/// <summary>
	/// Virtual so a scene can give new characters a starting territory other than the Wagon.
	/// </summary>
	public virtual Territory GetDefaultTerritory ()
	{
		return GetTerritory (Territory.Type.Wagon);
	}
	
	public void AddPostOrderInLayer (int target_territory_id, Territory territory)
	{
		post_set_territory [target_territory_id].Add (territory);
	}
	
	/// <summary>
	/// Each territory returns the next free order; for example, if territories[0] starts at 10 and
	/// returns 25, the territories queued for position 0 continue from 25 before territories[1] is
	/// handled.
	/// </summary>
	protected void SetOrderInLayer ()
	{
		
		int order = base_order_in_layer;
		
		for (int i = 0; i < territories.Count; ++i) {
			order = territories [i].SetOrderInLayer (order);
			foreach (Territory post_pram_territory in post_set_territory[i]) {
				order = post_pram_territory.SetPostOrderInLayer (territories [i], order);
			}
		}
		
		// Stored before speeches are added, so speeches draw above every territory and the coin
		// effect matches the top territory order.
		last_order_in_layer = order;
		sort_elapsed_time = 0.0f;
		
		bool missing = false;
		foreach (Speech speech in speeches) {
			if (speech == null) {
				missing = true;
			} else {
				order = speech.SetOrderInLayer (order);
			}
		}
		
		// A destroyed Speech compares equal to null, so such entries are dropped, walking
		// backwards so RemoveAt does not skip entries.
		if (missing) {
			Debug.LogWarning ("Missing speech");
			for (int i = speeches.Count - 1; i >= 0; --i) {
				if (speeches [i] == null) {
					speeches.RemoveAt (i);
				}
			}
		}
	}
	
	/// <summary>
	/// The main dog, the dogs and the customers are ordered by Character.yComper and given z values
	/// of -0.01, -0.02 and so on in that order; four characters end at -0.04.
	/// </summary>
	protected void SetPositionZ ()
	{
		z_sort_list.Clear ();
		float z = -0.01f;
		
		z_sort_list.Add (main_dog);
		z_sort_list.AddRange (dogs);
		z_sort_list.AddRange (customers);
		z_sort_list.Sort (new Character.yComper ());
		
		foreach (Character character in z_sort_list) {
			Transform tra = character.transform;
			Utils.SetPosition (tra, new Vector3 (tra.localPosition.x, tra.localPosition.y, z));
			z = z - 0.01f;
		}
	}
	
	public List<Territory> GetTerritoryList ()
	{
		return after_move_territory;
	}
	
	public static bool IsCurrentWagon (Data.AreaData.eArea area)
	{
		return instance != null && instance.area == area;
	}
	
	/// <summary>
	/// In a villa, the worker counts as current when placed at the villa; in the main area, when
	/// its dog exists and has a state other than None; elsewhere, only when an open harvest field
	/// matches the worker's harvest state.
	/// </summary>
	public static bool IsCurrent (Data.AreaData.eArea area, int worker_id)
	{
		if (instance.scene_type == SceneType.Villa) {
			return instance.data.worker [worker_id].place == Data.ePlace.VILLA_AREA;
		} else if (instance.data.main_area == area) {
			Character chara = instance._getCharacter (Character.Type.Dog, worker_id);
			return chara != null && chara.state != Character.State.None;
		} else {
			Field field = UI.GetField ();
			if (field != null) {
				if (field.type == Field.Type.HarvestStrawberry || field.type == Field.Type.HarvestBanana || field.type == Field.Type.HarvestGrape || field.type == Field.Type.HarvestFish || field.type == Field.Type.HarvestMushroom) {
                    ParttimeManager.eState state = instance.data.worker[worker_id].state;
					if ((field.type == Field.Type.HarvestStrawberry && Common.IsHarvestStrawberry (state))
					    || (field.type == Field.Type.HarvestBanana && Common.IsHarvestBanana (state))
					    || (field.type == Field.Type.HarvestGrape && Common.IsHarvestGrape (state))
					    || (field.type == Field.Type.HarvestFish && Common.IsHarvestFish (state))
                        || (field.type == Field.Type.HarvestMushroom && Common.IsHarvestMushroom(state)))
                    {
						return true;
					} else {
						return false;
					}
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Only stops the sorting in Update; SetRunningTime and the back key still run.
	/// </summary>
	public static void Pause ()
	{
		if(instance!=null){
			instance.running = false;
			instance.pause_time = DateTime.Now.Ticks;
		}
	}
	
	/// <summary>
	/// Callbacks run before running is set again, so they see the scene still paused.
	/// </summary>
	public static void Resume ()
	{
		if(instance!=null){
			long now_time = DateTime.Now.Ticks;
			// A 90 second pause passes diff = 90 to every resume callback. The cast to int drops any
			// fraction.
			int diff = (int)((now_time - instance.pause_time) / TimeSpan.TicksPerSecond);
			foreach (UnityEngine.Events.UnityAction<int> callback in instance.resume_callback) {
				callback (diff);
			}
			instance.running = true;
		}
	}
	
	/// <summary>
	/// Needs a Manager instance to exist when called.
	/// </summary>
	public static void AddResumeCallback (UnityEngine.Events.UnityAction<int> callback)
	{
		instance.resume_callback.Add (callback);
	}
	
	public static void RemoveResumeCallback (UnityEngine.Events.UnityAction<int> callback)
	{
		instance.resume_callback.Remove (callback);
	}
	
	/// <summary>
	/// Expects two numbers separated by a single space; Split then yields at least two parts, and
	/// float.Parse follows the current culture.
	/// </summary>
	public void bannerAdLoaded (string str)
	{
		Utils.Log("[Shibainu] bannerAdLoaded: " + str);
		string[] arr = str.Split (' ');
		UI.SetUIButton (new Vector2(float.Parse(arr[0]), float.Parse(arr[1])));
	}
	
	/// <summary>
	/// Saves the current system time so the next launch can measure the time away.
	/// </summary>
	void OnApplicationQuit ()
	{
		Utils.Log("[QUIT]");
		data.SetSystemTime ();
		data.Save ();
	}
	
	/// <summary>
	/// Going to background saves the time and flags the pause; on return, after Lifework mission 2,
	/// an absence bucketed at 60 or more reloads the wagon scene of the main area, and that Init
	/// runs the catch-up with diff_time.
	/// </summary>
	void OnApplicationPause (bool pauseStatus)
	{
		if (pauseStatus) {
			Utils.Log("[PAUSE]");
			data.SetSystemTime ();
			data.Save ();
			restart = false;
			onApplicationPause = true;
		} else {
			if (Tutorial.IsAchieved(Data.MissionData.CategoryType.Lifework,2)) {
				if (onApplicationPause) {
					diff_time = GetDifftime ();
					Utils.Log("[PLAY] 差分" + diff_time);
					if (diff_time >= 60) {
						tm.SetMode (TouchManager.Ignore);
						Loading.Next (Loading.Scene.Wagon, (int)data.main_area);
					}
					onApplicationPause = false;
				}
			}
		}
	}

	/// <summary>
	/// main_area is NONE while the checks run and is set back afterwards; the reg checks run once
	/// for each unit of time, so a bucket of 180 runs each check 180 times, and then stock sales
	/// are collected for each registered store.
	/// </summary>
	private void ReStartApplication (int time)
	{
		restart = true;
		Data.AreaData.eArea _area = data.main_area;
		data.main_area = Data.AreaData.eArea.NONE;
		for (int i = 0; i < time; ++i) {
			customer_mg.CheckCusotmerReg ();
			parttime_mg.CheckParttimerReg ();
		}
		for(int k = 0; k < Data.AreaMax; ++k) {
			if (data.store_data[k].reg == 1) {
				ParttimeManager.GetStockSales((Data.AreaData.eArea)k);
			}
		}
		data.main_area = _area;
	}

	private void RestoreWagonCharacter ()
	{
		customer_mg.RestoreCustomerFromList();
		parttime_mg.RestoreWorkerFromState();
		restart = false;
	}

	/// <summary>
	/// Resets all worker states of the main area and clears its kitchen workers.
	/// </summary>
	private void WorkerWagonStart ()
	{
		parttime_mg.SetAllWorkerStateNone (data.main_area);
		parttime_mg.RemoveKitchenAllWorker (data.main_area);
	}

	public static bool IsRestart ()
	{
		return restart;
	}

	public static bool IsRunning ()
	{
		return (instance != null) && instance.running;
	}
	
	/// <summary>
	/// Maps the saved gap to a catch-up length: 45 minutes is 2700 seconds, which falls in the 600
	/// to 3600 range and gives 180.
	/// </summary>
	int GetDifftime(){
		int difftime = data.GetSystemDiffTime ();
		if (difftime < 60) {	// < 60秒
			difftime = 0;
		} else if (difftime >= 60 && difftime < 600) {	// >= 60秒 && < 600秒
			difftime = 60;
		} else if (difftime >= 600 && difftime < 3600) {	// >= 600秒 && < 3600秒
			difftime = 180;
		} else {	// >= 3600秒
			difftime = 300;
		}
		return difftime;
	}
	
	private Furniture present;
	private Coroutine present_routine;
	private Common.UICoinPresent prompt;
	
	/// <summary>
	/// Only one present box at a time; a new request is ignored while one exists, and each new box
	/// starts a coroutine that removes it after 60 seconds.
	/// </summary>
	public void SetPresentBox (Vector2 pos, Territory territory)
	{
		if (present == null) {
			present = Utils.Load ("Prefab/Common/PresentBox", transform).GetComponent<Furniture> ();
			Utils.SetPosition (present.transform, pos);
			present.Init (this, present.type, present.id);
			present.SetSortList ();
			present.SetRegion (true);
			present.SetTerritory (territory);
			present.SetRegionEnabled (true);
			present.SelectMaterial();
			TouchEvent touch = present.transform.Find ("touch").GetComponent<TouchEvent> ();
			present.touch = touch;
			touch.ClickUp.AddListener (() => {
				TouchPresentBox ();
			});
			if (present_routine != null) {
				StopCoroutine (present_routine);
			}
			present_routine = StartCoroutine (RemovePresentBox ());
		}
	}
	
	/// <summary>
	/// The reward is 200 plus 100 for each registered store, so two registered stores give 400; the
	/// game pauses until the prompt is answered.
	/// </summary>
	private void TouchPresentBox ()
	{
		DestroyPresentBox ();
		if (present_routine != null) {
			StopCoroutine (present_routine);
		}
		PresentCoin = 200;
		for (int i = 0; i < data.store_data.Length; ++i) {
			if (data.store_data [i].reg == 1) {
				PresentCoin += 100;
			}
		}
		prompt = new Common.UICoinPresent (this, PresentCoin);
		Pause ();
	}
	
	private void DestroyPresentBox ()
	{
		if(present!=null){
			present.Destroy ();
			present = null;
		}
	}
	
	public bool HasPresentBox ()
	{
		return present != null;
	}
	
	/// <summary>
	/// Clearing present_routine lets the next box start cleanly.
	/// </summary>
	private System.Collections.IEnumerator RemovePresentBox ()
	{
		yield return new WaitForSeconds (60.0f);
		DestroyPresentBox ();
		present_routine = null;
	}

	/// <summary>
	/// Resumes first, because TouchPresentBox paused the game, and then plays the video, which pays
	/// the PresentCoin value from the last touch.
	/// </summary>
	public void CoinVideoOK () 
	{
		Resume ();
		if (prompt != null) {
			prompt.Remove (this);
		}
		AdManager.PlayVideo (PlayedCoinVideo, PlayCoinVideoFailed);
	}
	
	public void CoinVideoCancel () 
	{
		Resume ();
		if (prompt != null) {
			prompt.Remove (this);
		}
	}
	
	/// <summary>
	/// The coins are saved first; the effect draws at last_order_in_layer above the territories,
	/// and the next video is loaded for later use.
	/// </summary>
	void PlayedCoinVideo () 
	{
		main_dog.SetThanksSpeech ();
		data.SetCoinCount (data.coin + PresentCoin);
		data.Save ();
		Effect effect = Effect.Coin (PresentCoin, 10, main_dog.transform.localPosition, UI.GetUICoin (), Color.white);
		effect.SetLayer (LayerMask.NameToLayer("Default"));
		effect.SetOrderInLayer (last_order_in_layer);
		effect.AddFinishCallback(()=>{
			UICoin.FinishedEffectCoin(PresentCoin);
		});
		AdManager.LoadVideo ();
	}
	
	void PlayCoinVideoFailed () 
	{
		Utils.Log("Coin PlayVideoFailed");
		AdManager.LoadVideo ();
	}
	
	public void AddSpeech (Speech speech)
	{
		speeches.Add (speech);
	}
	
	public void RemoveSpeech (Speech speech)
	{
		speeches.Remove (speech);
	}
	
	/// <summary>
	/// Only Shower and Bed are kept; any other type is ignored.
	/// </summary>
	public void SetRequiredFurniture (Furniture furniture)
	{
		if (furniture.type == Furniture.Type.Shower) {
			required_shower = furniture;
		} else if (furniture.type == Furniture.Type.Bed) {
			required_bed = furniture;
		}
	}
	
	public Furniture RequiredFurniture (Furniture.Type type)
	{
		return type == Furniture.Type.Shower ? required_shower : type == Furniture.Type.Bed ? required_bed : null;
	}
	
	/// <summary>
	/// Shown only when purchase[0] is 0; the ad gets the screen y of a point just below the coin UI
	/// and a point near the top of the worker area.
	/// </summary>
	public void ShowNativeAds ()
	{
		if(data.purchase[0] == 0)
		{
			Vector2 uicoin_bottom = Camera.main.WorldToScreenPoint (UI.GetUICoin ().transform.TransformPoint (new Vector2 (0f, -0.06f)));
			Vector2 worker_top = Camera.main.WorldToScreenPoint (transform.TransformPoint (new Vector2 (0f, 0.77f)));
			WebMediator.ShowNative (uicoin_bottom.y, worker_top.y);
		}
	}
	
	public void RemoveNativeAds ()
	{
		WebMediator.RemoveNative ();
	}
	
	/// <summary>
	/// Checks run in order and the first match handles the key and returns; when nothing open
	/// claims it, the app quits.
	/// </summary>
	private void _backKey()
	{
        ButtonObject b = null;
		Field field = UI.GetField ();
		
        if (data.opening == 0) {
			Application.Quit();
			return;
		}
		
		if (Loading.IsHelpShow ()) {
			Application.Quit ();
			return;
		}
		
		if (Loading.state != Loading.State.None) {
			return;
		}
		
		if(FurnitureController.IsMakeover ()) {
			FurnitureController controller = UI.GetBottomContents ();
			b = controller.transform.Find ("b_back").GetComponent<ButtonObject> ();
			UI.PushedMakeoverFinished (b);
			return;
		}
		
		if (field != null && field.type == Field.Type.Map) {
			FieldMap map = field.GetComponent<FieldMap> ();
			// While an area prompt is open, back does nothing until its price object is active and
			// then cancels the move.
			if (map.area_prompt != null) {
				if (!map.area_prompt.price_obj.activeSelf) {
					return;
				}
				map.CancelNextArea ();
				return;
			} else if (map.development_info != null) {
				map.development_info.Remove ();
				map.development_info = null;
				return;
			}
		}
		
		if (field != null && field.type == Field.Type.Jobs) {
			FieldJobs jobs = field.GetComponent<FieldJobs> ();
			if (jobs.jobs_plus != null) {
				jobs.jobs_plus.Close (false);
				return;
			} else if (jobs.main_change != null) {
				jobs.main_change.Close (false);
				return;
			}
		}
		
		if (field != null && field.type == Field.Type.Shop) {
			FieldShop shop = field.GetComponent<FieldShop> ();
			if (shop.sales != null) {
				b = shop.sales.cancel.GetComponent<ButtonObject> ();
				UI.PushedCancelSales (b);
				return;
			} else if (shop.express_video != null) {
				b = shop.express_video.close.GetComponent<ButtonObject> ();
				UI.PushedCloseDeliveryVideo (b);
				return;
			}
		}
		
		// While the box, sales or delivery view of this field is open, back is ignored.
		if (field != null && field.type == Field.Type.Furniture) {
			FieldFurniture ff = field.GetComponent<FieldFurniture> ();
			if (ff.IsBoxShow ()) {
				return;
			} else if (ff.IsSalesShow ()) {
				return;
			} else if (ff.IsDeliveryShow ()) {
				return;
			}
		}

		if (field != null && field.type == Field.Type.Clothes) {
			FieldClothes ff = field.GetComponent<FieldClothes> ();
			if (ff.IsBoxShow ()) {
				return;
			} else if (ff.IsSalesShow ()) {
				return;
			} else if (ff.IsDeliveryShow ()) {
				return;
			}
		}
		
		if (field != null && field.type == Field.Type.Setting) {
			FieldSettings fs = field.GetComponent<FieldSettings> ();
			if (fs.detail != null) {
				fs.PushedClosed ();
				return;
			}
		}
		
		if (UIMission.IsCompleteRemove()) {
			return;
		}
		
		if (tm.IsExecuteScreenTouchEvent()) {
			return;
		}
		
		// Status panels fall back to the Controller panel instead of quitting.
		if (UI.CurrentUIBottomContents () == UIBottomContents.Type.MainStatus || UI.CurrentUIBottomContents () == UIBottomContents.Type.Status) {
			UI.ChgUIBottomContents (UIBottomContents.Type.Controller);
			return;
		}

		Utils.Log ("Quit");
		Application.Quit ();
	}
}
