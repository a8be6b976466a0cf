using System;
using System.Collections.Generic;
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
		private GameObject obj;
		private SpriteMask mask;
		private int order;

		/// <summary>
		/// The popup under parent: a mask ("mask") framing the character made for ui_type (a UI
		/// character, not touchable) with its id and clothes, shown in its graphics.
		/// </summary>
		public CharacterArea(Type type, Manager m, Transform parent, Character.Type chara_type, int id, Clothes.Set clothes, CharacterUI.UIType ui_type)
		{
			obj = new GameObject("CharacterArea_" + type);
			obj.layer = parent.gameObject.layer;
			obj.transform.SetParent(parent, false);
			mask = obj.transform.Find("mask").gameObject.AddComponent<SpriteMask>();
			mask.sprite = Resources.Load<Sprite>("Sprite/Common/CharacterArea/" + ui_type);

			GameObject c = UnityEngine.Object.Instantiate(PrefabData.GetCharacter(), obj.transform, false);
			character = c.AddComponent<Character>();
			character.name = Converter.CharacterStr(chara_type) + "_" + id;
			character.Init(m, chara_type, id, clothes.head, clothes.tops, clothes.bottoms, true);
			character.touch.SetEnabled(false);
			character.FieldMask();
			character.SetGraphics();
		}

		public void Remove()
		{
			UnityEngine.Object.Destroy(obj);
		}

		public void SetPosition(Vector2 pos)
		{
			Utils.SetPosition(obj.transform, pos);
		}

		/// <summary>The character's sprites are drawn from order up.</summary>
		public void SetOrderInLayer(int order)
		{
			this.order = order;
			Utils.SetOrderInLayer(character.gameObject, order);
		}

		/// <summary>The mask shows what is drawn from the set order up to range.</summary>
		public void SetCustomRange(int range)
		{
			mask.isCustomRangeActive = true;
			mask.backSortingOrder = order - 1;
			mask.frontSortingOrder = range;
		}

		/// <summary>The character and its mask are drawn in the sorting layer.</summary>
		public void SetCustomSortingLayer(string layer)
		{
			// The speech keeps its own layer (Character.SetSpeechSortingLayer).
			List<SpriteRenderer> speech = new List<SpriteRenderer>();
			foreach (Speech sp in character.GetComponentsInChildren<Speech>())
			{
				speech.AddRange(sp.GetComponentsInChildren<SpriteRenderer>());
			}
			foreach (SpriteRenderer sr in character.GetComponentsInChildren<SpriteRenderer>())
			{
				if (!speech.Contains(sr))
				{
					sr.sortingLayerName = layer;
				}
			}
			mask.backSortingLayerID = mask.frontSortingLayerID = SortingLayer.NameToID(layer);
		}
	}

	/// <summary>
	/// The total-coins popup under the coin counter: all coins earned ("text").
	/// </summary>
	public class Total
	{
		private GameObject obj;

		public Total(Transform parent, Vector2 pos, int total_coin)
		{
			obj = Utils.Load("Prefab/Common/Total", parent);
			Utils.SetPosition(obj.transform, pos);
			CustomText text = obj.transform.Find("text").GetComponent<CustomText>();
			text.Init();
			text.SetText(total_coin.ToString());
		}

		/// <summary>True while the popup shows (it goes with its parent too).</summary>
		public bool IsRunning()
		{
			return obj != null;
		}

		public void Remove()
		{
			UnityEngine.Object.Destroy(obj);
		}
	}

	/// <summary>
	/// The present box's prompt: watch a video for coins (OK: Manager.CoinVideoOK, Cancel:
	/// Manager.CoinVideoCancel). While it shows, only touch events are taken.
	/// </summary>
	public class UICoinPresent
	{
		private GameObject obj;

		/// <summary>The prompt over the scene showing the coins ("coin"), with its "ok" and "cancel".</summary>
		public UICoinPresent(Manager m, int coin)
		{
			obj = Utils.Load("Prefab/Common/UICoinPresent", Camera.main.transform);
			CustomText text = obj.transform.Find("coin").GetComponent<CustomText>();
			text.Init();
			text.SetText(coin.ToString());
			obj.transform.Find("ok").GetComponent<TouchEvent>().ClickUp.AddListener(m.CoinVideoOK);
			obj.transform.Find("cancel").GetComponent<TouchEvent>().ClickUp.AddListener(m.CoinVideoCancel);
			m.tm.SetMode(TouchManager.OccupiedMode);
		}

		public void Remove(Manager m)
		{
			m.tm.SetMode(TouchManager.MainMode);
			UnityEngine.Object.Destroy(obj);
		}
	}
}
