using System;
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
	private static FurnitureController furniture_controller;
	private static Field field;

	public static void Init(Manager m, Manager.SceneType scene_type)
	{
		throw new NotImplementedException();
	}

	/// <summary>Places the buttons above a banner ad of the given size.</summary>
	public static void SetUIButton(Vector2 banner)
	{
		throw new NotImplementedException();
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
		return furniture_controller;
	}

	public static UIBottomContents.Type CurrentUIBottomContents()
	{
		return bottom_type;
	}

	public static void ChgUIBottomContents(UIBottomContents.Type type)
	{
		throw new NotImplementedException();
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

	public static void CloseField(bool immediate)
	{
		throw new NotImplementedException();
	}

	public static void CancelControllerButton(UIBottomContents.ControllerType type)
	{
		throw new NotImplementedException();
	}

	public static void CancelWorkButton(UIBottomContents.WorkType type)
	{
		throw new NotImplementedException();
	}

	/// <summary>Where the mission button is, in parent's space.</summary>
	public static Vector2 GetMissionIconPos(Transform parent)
	{
		throw new NotImplementedException();
	}

	public static void AddCoinUI(int coin)
	{
		ui_coin.UpdateCoin(coin);
	}

	public static void SetPayment(Data.AreaData.eArea area, int coin)
	{
		ui_coin.SetPayment(area, coin);
	}

	public static void PushedCancelSales(ButtonObject b)
	{
		throw new NotImplementedException();
	}

	public static void PushedCloseDeliveryVideo(ButtonObject b)
	{
		throw new NotImplementedException();
	}

	public static void PushedMakeoverFinished(ButtonObject b)
	{
		throw new NotImplementedException();
	}

	public static void CrepeFitInCustomers(Crepe crepe, int customer)
	{
		((FieldCooking)field).CrepeForCustomers(crepe, customer);
	}

	public static bool FixCrepeFitInCustomers(Crepe crepe, int customer)
	{
		return ((FieldCooking)field).FixCrepeForCustomers(crepe, customer);
	}

	public static void CrepeFitInTrash()
	{
		throw new NotImplementedException();
	}

	public static void FixCrepeFitInTrash()
	{
		throw new NotImplementedException();
	}

	public static void CrepeOutOfArea()
	{
		throw new NotImplementedException();
	}

	public static void FoodCarry(Food food)
	{
		throw new NotImplementedException();
	}

	public static void FoodFitInFridge(Food food)
	{
		throw new NotImplementedException();
	}

	public static void FoodFitInStatus(Food food)
	{
		throw new NotImplementedException();
	}

	public static void FoodFitInTrash(Food food)
	{
		throw new NotImplementedException();
	}

	public static void FoodFitInPlate(Food food, int plate)
	{
		throw new NotImplementedException();
	}

	public static void FoodOutOfArea(Food food)
	{
		throw new NotImplementedException();
	}

	public static bool FixFoodFitInFridge(Food food)
	{
		throw new NotImplementedException();
	}

	public static void FixFoodFitInStatus(Food food)
	{
		throw new NotImplementedException();
	}

	public static void FixFoodFitInTrash(Food food)
	{
		throw new NotImplementedException();
	}

	public static void FixFoodFitInPlate(Food food, int plate)
	{
		throw new NotImplementedException();
	}
}
