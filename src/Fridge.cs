using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cooking field's fridge of five dishes, shown for the current store.
/// </summary>
public static class Fridge
{
	/// <summary>
	/// The fridge's dishes on show (slot i shows fridge dish i of the current store), set by the
	/// UI that shows the fridge; empty while none does.
	/// </summary>
	public static Food[] dishes = new Food[0];

	/// <summary>
	/// Shows the foods a worker takes out of the fridge slots ids.
	/// </summary>
	public static void UpdateFlow(int chara_id, List<int> ids, List<Data.eFoodType> types)
	{
		Show(ids);
	}

	/// <summary>
	/// Shows the foods a worker puts into the fridge slots ids.
	/// </summary>
	public static void UpdateStock(int chara_id, List<int> ids, List<Data.eFoodType> types)
	{
		Show(ids);
	}

	/// <summary>
	/// Redraws the slots ids from the current store's fridge: its food, hidden when empty.
	/// </summary>
	private static void Show(List<int> ids)
	{
		Data data = Data.Init();
		foreach (int id in ids)
		{
			if (id < dishes.Length && dishes[id] != null)
			{
				Data.StoreData.Dish dish = data.store_data[(int)data.main_area].fridge.dishes[id];
				dishes[id].type = dish.type;
				dishes[id].GetComponent<SpriteRenderer>().sprite = SpriteCommon.GetFoodUI(dish.type);
				dishes[id].gameObject.SetActive(dish.count > 0);
			}
		}
	}
}
