using System;
using UnityEngine;

/// <summary>
/// State predicates shared by the managers and fields, and small UI popups.
/// </summary>
public class Common
{
	public static bool IsCooking(ParttimeManager.eState state)
	{
		return state == ParttimeManager.eState.GO_COOKING || state == ParttimeManager.eState.COOKING;
	}

	public static bool IsFlyer(ParttimeManager.eState state)
	{
		return state == ParttimeManager.eState.GO_FLYER || state == ParttimeManager.eState.FLYER;
	}

	/// <summary>
	/// On the way to a farm.
	/// </summary>
	public static bool IsGoHarvest(ParttimeManager.eState state)
	{
		return state >= ParttimeManager.eState.GO_FARM_STRAWBERRY && state <= ParttimeManager.eState.GO_FARM_MUSHROOM;
	}

	/// <summary>
	/// On the way to a farm or harvesting.
	/// </summary>
	public static bool IsHarvest(ParttimeManager.eState state)
	{
		return state >= ParttimeManager.eState.GO_FARM_STRAWBERRY && state <= ParttimeManager.eState.FARM_MUSHROOM;
	}

	public static bool IsHarvestStrawberry(ParttimeManager.eState state)
	{
		return StateToFoodType(state) == Data.eFoodType.STRAWBERRY;
	}

	public static bool IsHarvestBanana(ParttimeManager.eState state)
	{
		return StateToFoodType(state) == Data.eFoodType.BANANA;
	}

	public static bool IsHarvestGrape(ParttimeManager.eState state)
	{
		return StateToFoodType(state) == Data.eFoodType.GRAPE;
	}

	public static bool IsHarvestFish(ParttimeManager.eState state)
	{
		return StateToFoodType(state) == Data.eFoodType.FISH;
	}

	public static bool IsHarvestMushroom(ParttimeManager.eState state)
	{
		return StateToFoodType(state) == Data.eFoodType.MUSHROOM;
	}

	/// <summary>
	/// The food of a GO_FARM_* or FARM_* state; NONE for any other state.
	/// </summary>
	public static Data.eFoodType StateToFoodType(ParttimeManager.eState state)
	{
		if (IsGoHarvest(state)) {
			return (Data.eFoodType)(state - ParttimeManager.eState.GO_FARM_STRAWBERRY);
		} else if (IsHarvest(state)) {
			return (Data.eFoodType)(state - ParttimeManager.eState.FARM_STRAWBERRY);
		}
		return Data.eFoodType.NONE;
	}

	/// <summary>
	/// Ordering at plate 1 (going there or waiting there).
	/// </summary>
	public static bool IsOrder1(Data.StoreData.Customer.eState state)
	{
		return state == Data.StoreData.Customer.eState.GO_PURCHASE_1 || state == Data.StoreData.Customer.eState.WAIT_PURCHASE_1;
	}

	public static bool IsOrder2(Data.StoreData.Customer.eState state)
	{
		return state == Data.StoreData.Customer.eState.GO_PURCHASE_2 || state == Data.StoreData.Customer.eState.WAIT_PURCHASE_2;
	}

	public static bool IsOrder3(Data.StoreData.Customer.eState state)
	{
		return state == Data.StoreData.Customer.eState.GO_PURCHASE_3 || state == Data.StoreData.Customer.eState.WAIT_PURCHASE_3;
	}

	/// <summary>
	/// A popup showing a dog with its speech (e.g. on the mission screens).
	/// </summary>
	public class CharacterArea
	{
		public enum Type
		{
			Popup,
		}

		public Character character;

		public CharacterArea(Type type, Manager m, Transform parent, Character.Type chara_type, int id, Clothes.Set clothes, CharacterUI.UIType ui_type)
		{
			throw new NotImplementedException();
		}

		public void Remove()
		{
			throw new NotImplementedException();
		}

		public void SetPosition(Vector2 pos)
		{
			throw new NotImplementedException();
		}

		public void SetOrderInLayer(int order)
		{
			throw new NotImplementedException();
		}

		public void SetCustomRange(int range)
		{
			throw new NotImplementedException();
		}

		public void SetCustomSortingLayer(string layer)
		{
			throw new NotImplementedException();
		}
	}

	/// <summary>
	/// The total-coins popup under the coin counter.
	/// </summary>
	public class Total
	{
		public Total(Transform parent, Vector2 pos, int total_coin)
		{
			throw new NotImplementedException();
		}

		public bool IsRunning()
		{
			throw new NotImplementedException();
		}

		public void Remove()
		{
			throw new NotImplementedException();
		}
	}

	/// <summary>
	/// The present box's prompt: watch a video for coins (OK: Manager.CoinVideoOK, Cancel:
	/// Manager.CoinVideoCancel).
	/// </summary>
	public class UICoinPresent
	{
		public UICoinPresent(Manager m, int coin)
		{
			throw new NotImplementedException();
		}

		public void Remove(Manager m)
		{
			throw new NotImplementedException();
		}
	}
}
