using System;
using System.Collections.Generic;

/// <summary>
/// The cooking field's fridge of five dishes, shown for the current store.
/// </summary>
public static class Fridge
{
	/// <summary>
	/// Shows the foods a worker takes out of the fridge slots ids.
	/// </summary>
	public static void UpdateFlow(int chara_id, List<int> ids, List<Data.eFoodType> types)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Shows the foods a worker puts into the fridge slots ids.
	/// </summary>
	public static void UpdateStock(int chara_id, List<int> ids, List<Data.eFoodType> types)
	{
		throw new NotImplementedException();
	}
}
