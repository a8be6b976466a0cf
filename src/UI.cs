using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's UI: the UI camera, the coin counter, the bottom bar and the open field. Button
/// presses and food/crepe drops are routed from here to the fields.
/// </summary>
public static class UI
{
	/// <summary>The banner size when no banner ad shows.</summary>
	public static readonly Vector2 NoAds = Vector2.zero;

	private static Camera ui_camera;
	private static UICoin ui_coin;
	private static UIBottomContents bottom_contents;
	private static UIBottomContents.Type bottom_type = UIBottomContents.Type.Controller;
	private static Field field;
	/// <summary>The drop area shown outlined while a food or crepe is carried over it.</summary>
	private static SpriteRenderer fit_in;
	private static Material fit_in_material;
	/// <summary>The field each work button opens, by UIBottomContents.WorkType.</summary>
	private static readonly string[] WorkFieldPath = { "Prefab/Field/FieldCooking" };
	/// <summary>The field each controller button opens, by UIBottomContents.ControllerType.</summary>
	private static readonly string[] ControllerFieldPath = { "Prefab/Field/FieldJobs" };
	/// <summary>Sorting order of the fridge foods, and of a carried one (above the crepes' 20001).</summary>
	private const int FoodOrder = 100;
	private const int CarryOrder = 20002;
	/// <summary>The bar's height with no banner below it.</summary>
	private static float bottom_y;

	/// <summary>
	/// Builds the scene's UI on the main camera: the coin counter and the bottom bar showing the
	/// controller. scene_type None is the scene's own UI (no field's).
	/// </summary>
	public static void Init(Manager m, Manager.SceneType scene_type)
	{
		ui_camera = Camera.main;
		ui_coin = Utils.Load("Prefab/UI/UICoin", ui_camera.transform).GetComponent<UICoin>();
		ui_coin.Init(m);
		bottom_contents = Utils.Load("Prefab/UI/UIBottomContents", ui_camera.transform).GetComponent<UIBottomContents>();
		bottom_contents.Init(m);
		bottom_y = bottom_contents.transform.localPosition.y;
		ChgUIBottomContents(UIBottomContents.Type.Controller);
	}

	/// <summary>Places the buttons above a banner ad of the given size (screen pixels).</summary>
	public static void SetUIButton(Vector2 banner)
	{
		float height = ui_camera.ScreenToWorldPoint(new Vector3(0f, banner.y)).y - ui_camera.ScreenToWorldPoint(Vector3.zero).y;
		Transform bar = bottom_contents.transform;
		Utils.SetPosition(bar, new Vector2(bar.localPosition.x, bottom_y + height));
	}

	public static Camera GetUICamera()
	{
		return ui_camera;
	}

	public static UICoin GetUICoin()
	{
		return ui_coin;
	}

	public static UIBottomContents GetUIBottomContents()
	{
		return bottom_contents;
	}

	/// <summary>The furniture controller that replaces the bar during a makeover.</summary>
	public static FurnitureController GetBottomContents()
	{
		return FurnitureController.instance;
	}

	public static UIBottomContents.Type CurrentUIBottomContents()
	{
		return bottom_type;
	}

	public static void ChgUIBottomContents(UIBottomContents.Type type)
	{
		bottom_type = type;
		bottom_contents.Show(type);
	}

	/// <summary>The open field, or null.</summary>
	public static Field GetField()
	{
		return field;
	}

	public static bool IsOpenJobsField()
	{
		return field != null && field.type == Field.Type.Jobs;
	}

	/// <summary>The bottom bar's work button: opens the field of that work.</summary>
	public static Field OpenWorkField(UIBottomContents.WorkType type)
	{
		return OpenField(WorkFieldPath[(int)type]);
	}

	/// <summary>The bottom bar's controller button: opens the field of that controller.</summary>
	public static Field OpenControllerField(UIBottomContents.ControllerType type)
	{
		return OpenField(ControllerFieldPath[(int)type]);
	}

	/// <summary>
	/// Opens the field prefab at path over the scene (on the main camera) and sets it up; a
	/// cooking field also gets its crepes and fridge foods. GetField returns it until CloseField.
	/// </summary>
	public static Field OpenField(string path)
	{
		Field f = Utils.Load(path, Camera.main.transform).GetComponent<Field>();
		f.Init(Manager.GetSceneManager());
		if (f.type == Field.Type.FreeCooking)
		{
			InitCooking((FieldCooking)f);
		}
		else if (f.type == Field.Type.Jobs)
		{
			InitJobs((FieldJobs)f);
		}
		field = f;
		Sound.PlaySe(Sound.SeType.FieldOpen);
		return f;
	}

	/// <summary>
	/// Closes the open field; GetField is null from now on, while the field hands its characters
	/// back and plays its close. Closing a field is the interstitial's trigger: a loaded one shows
	/// first, and AdManager closes the field once it has shown.
	/// </summary>
	public static void CloseField(bool immediate)
	{
		if (field != null)
		{
			Manager m = Manager.GetSceneManager();
			if (m.data.interstitial_flag && AdManager.ShowInterstitial())
			{
				m.data.InterstitialFlag(false);
				m.ad.immediate = immediate;
				return;
			}
			AdManager.LoadInterstitial();
			Field f = field;
			field = null;
			Fridge.dishes = new Food[0];
			fit_in = null;
			f.Close(immediate);
		}
	}

	/// <summary>A touch outside the controller's field: the field of that controller closes.</summary>
	public static void CancelControllerButton(UIBottomContents.ControllerType type)
	{
		CloseField(false);
	}

	/// <summary>A touch outside the work field: the field of that work closes.</summary>
	public static void CancelWorkButton(UIBottomContents.WorkType type)
	{
		CloseField(false);
	}

	/// <summary>Where the mission button is, in parent's space.</summary>
	public static Vector2 GetMissionIconPos(Transform parent)
	{
		return parent.InverseTransformPoint(bottom_contents.transform.Find("mission_button").position);
	}

	public static void AddCoinUI(int coin)
	{
		ui_coin.UpdateCoin(coin);
	}

	public static void SetPayment(Data.AreaData.eArea area, int coin)
	{
		ui_coin.SetPayment(area, coin);
	}

	/// <summary>The shop's sales popup closes.</summary>
	public static void PushedCancelSales(ButtonObject b)
	{
		FieldShop shop = (FieldShop)field;
		Object.Destroy(shop.sales.gameObject);
		shop.sales = null;
	}

	/// <summary>The shop's express delivery video popup closes.</summary>
	public static void PushedCloseDeliveryVideo(ButtonObject b)
	{
		FieldShop shop = (FieldShop)field;
		Object.Destroy(shop.express_video.gameObject);
		shop.express_video = null;
	}

	/// <summary>The makeover ends: its controller is removed, which ends FurnitureController.IsMakeover.</summary>
	public static void PushedMakeoverFinished(ButtonObject b)
	{
		Object.Destroy(FurnitureController.instance.gameObject);
	}

	/// <summary>
	/// The jobs field's buttons go to its Pushed/Fix methods; its lead dog stays at the office,
	/// only the workers are carried between the areas.
	/// </summary>
	private static void InitJobs(FieldJobs f)
	{
		f.transform.Find("Background/Bg/plus_button").GetComponent<TouchEvent>().ClickUp.AddListener(() => f.PushedAddParttimer());
		f.transform.Find("Background/Bg/fix_button").GetComponent<TouchEvent>().ClickUp.AddListener(() => f.FixParttimer());
		f.transform.Find("main_change_button").GetComponent<TouchEvent>().ClickUp.AddListener(() => f.PushedMainChange());
		f.main_dog.touch.SetUseDrag(false);
	}

	// ---- the cooking field: its crepes, fridge foods and their drops ----

	/// <summary>
	/// Each crepe of the field's wagon is set up (Cooking mode) with the customer spots and the
	/// trash; each fridge dish gets its food ("Fridge/Food_n"), told the plates, the fridge, the
	/// status area ("Status") and the trash; the trash's animation end and the price board's press
	/// go to the field.
	/// </summary>
	private static void InitCooking(FieldCooking f)
	{
		Crepe[] crepes = f.GetCrepes();
		RectTransform trash = f.GetTrash().GetComponent<RectTransform>();
		for (int i = 0; i < crepes.Length; ++i)
		{
			crepes[i].Init(f, i);
			crepes[i].SetCustomers(f.GetCustomers());
			crepes[i].SetTrash(trash);
		}

		Transform fridge = f.transform.Find("Fridge");
		RectTransform status = f.transform.Find("Status").GetComponent<RectTransform>();
		List<Data.StoreData.Dish> dishes = f.data.store_data[(int)f.data.main_area].fridge.dishes;
		Food[] foods = new Food[dishes.Count];
		for (int j = 0; j < dishes.Count; ++j)
		{
			Food food = fridge.Find("Food_" + (j + 1)).GetComponent<Food>();
			food.Init(dishes[j].type, j, FoodOrder, true);
			for (int i = 0; i < crepes.Length; ++i)
			{
				food.SetPlate(crepes[i], i);
			}
			food.SetFridge(fridge.GetComponent<RectTransform>());
			food.SetStatus(status);
			food.SetTrash(trash);
			foods[j] = food;
		}
		Fridge.dishes = foods;
		UpdateFridge();

		f.GetTrash().end_anim = f._endTrashAnim;
		f.GetTerritory(Territory.Type.Frame).transform.Find("PriceBoard").GetComponent<TouchEvent>().ClickUp.AddListener(() =>
		{
			f.PushedPriceBoard();
		});
	}

	/// <summary>
	/// Shows the fridge on show (Fridge.dishes) as the store's dishes hold it: a food per dish
	/// with stock, its sprite and count ("count"). An emptied dish's food hides keeping its type
	/// (a food just dropped on a crepe still tops it with that type).
	/// </summary>
	public static void UpdateFridge()
	{
		Data data = Data.Init();
		List<Data.StoreData.Dish> dishes = data.store_data[(int)data.main_area].fridge.dishes;
		for (int j = 0; j < Fridge.dishes.Length; ++j)
		{
			Food food = Fridge.dishes[j];
			if (dishes[j].count > 0 && food.type != dishes[j].type)
			{
				food.type = dishes[j].type;
				food.GetComponent<SpriteRenderer>().sprite = SpriteCommon.GetFoodUI(food.type);
			}
			food.transform.Find("count").GetComponent<CustomText>().SetText(dishes[j].count.ToString());
			food.gameObject.SetActive(dishes[j].count > 0);
		}
	}

	/// <summary>Outlines sr (null: none) as the area under what is carried.</summary>
	private static void SetFitIn(SpriteRenderer sr)
	{
		if (fit_in == sr)
		{
			return;
		}
		if (fit_in != null)
		{
			fit_in.sharedMaterial = fit_in_material;
		}
		fit_in = sr;
		if (fit_in != null)
		{
			fit_in_material = fit_in.sharedMaterial;
			MaterialData.SetMaterial(MaterialData.Type.UIOutline, fit_in);
		}
	}

	private static SpriteRenderer TrashSprite()
	{
		return ((FieldCooking)field).GetTrash().GetComponent<SpriteRenderer>();
	}

	/// <summary>One food of the dropped food's dish is used up; the food is back in its dish.</summary>
	private static void UseFood(Food food)
	{
		Data data = field.data;
		data.store_data[(int)data.main_area].fridge.Del(data.main_area, food.id);
		data.Save();
		food.BackToDefaultPos(true);
		Utils.SetOrderInLayer(food.gameObject, FoodOrder);
		SetFitIn(null);
		UpdateFridge();
	}

	/// <summary>A dropped food that is not used goes back to its dish.</summary>
	private static void ReturnFood(Food food)
	{
		food.BackToDefaultPos(true);
		Utils.SetOrderInLayer(food.gameObject, FoodOrder);
		SetFitIn(null);
	}

	public static void CrepeFitInCustomers(Crepe crepe, int customer)
	{
		SetFitIn(null);
		((FieldCooking)field).CrepeForCustomers(crepe, customer);
	}

	public static bool FixCrepeFitInCustomers(Crepe crepe, int customer)
	{
		SetFitIn(null);
		return ((FieldCooking)field).FixCrepeForCustomers(crepe, customer);
	}

	public static void CrepeFitInTrash()
	{
		SetFitIn(TrashSprite());
	}

	/// <summary>The crepe (which then empties its plate) goes into the trash.</summary>
	public static void FixCrepeFitInTrash()
	{
		SetFitIn(null);
		((FieldCooking)field).TrashAnimPlay();
	}

	public static void CrepeOutOfArea()
	{
		SetFitIn(null);
	}

	/// <summary>The food taken from the fridge is drawn above everything while carried.</summary>
	public static void FoodCarry(Food food)
	{
		Utils.SetOrderInLayer(food.gameObject, CarryOrder);
	}

	public static void FoodFitInFridge(Food food)
	{
		SetFitIn(null);
	}

	public static void FoodFitInStatus(Food food)
	{
		SetFitIn(null);
	}

	public static void FoodFitInTrash(Food food)
	{
		SetFitIn(TrashSprite());
	}

	public static void FoodFitInPlate(Food food, int plate)
	{
		SetFitIn(null);
	}

	public static void FoodOutOfArea(Food food)
	{
		SetFitIn(null);
	}

	/// <summary>Back in the fridge the food stays there.</summary>
	public static bool FixFoodFitInFridge(Food food)
	{
		ReturnFood(food);
		return true;
	}

	public static void FixFoodFitInStatus(Food food)
	{
		ReturnFood(food);
	}

	/// <summary>In the trash the food is thrown away.</summary>
	public static void FixFoodFitInTrash(Food food)
	{
		UseFood(food);
		((FieldCooking)field).TrashAnimPlay();
	}

	/// <summary>On a baked crepe the food is used; the crepe then completes with it (Crepe.SetFood).</summary>
	public static void FixFoodFitInPlate(Food food, int plate)
	{
		UseFood(food);
	}
}
