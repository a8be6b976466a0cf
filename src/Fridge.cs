using System;
using System.Collections.Generic;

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
		UI.UpdateFridge();
	}

	/// <summary>
	/// Shows the foods a worker puts into the fridge slots ids.
	/// </summary>
	public static void UpdateStock(int chara_id, List<int> ids, List<Data.eFoodType> types)
	{
		UI.UpdateFridge();
	}
}
