using System;

/// <summary>
/// Drives the plates' crepes of a store by time (BAKING, then BAKED when the bake time is up, then
/// BURNT a while later) and tells the current wagon about each change.
/// </summary>
public static class CrepeManager
{
	private static Data data;
	private static Data.StoreData store;

	/// <summary>
	/// Keeps the save data and the store of the wagon scene.
	/// </summary>
	public static void Init(Data data, Data.StoreData store)
	{
		CrepeManager.data = data;
		CrepeManager.store = store;
	}

	/// <summary>
	/// Starts baking the crepe; it is baked after timer seconds.
	/// </summary>
	public static void Baking(Data.StoreData.Crepe crepe, int timer)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Moves the store's plates on by time: BAKING to BAKED when the time is up, BAKED to BURNT
	/// after a further while.
	/// </summary>
	public static void Monitoring(Data.StoreData store)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// A baked crepe gets its topping and becomes COMPLETE.
	/// </summary>
	public static void Complete(Data.StoreData.Crepe crepe, Data.eFoodType type)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Empties the plate (NONE).
	/// </summary>
	public static void Clean(Data.StoreData.Crepe crepe)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Shifts the baking times by the seconds the game was paused.
	/// </summary>
	public static void UpdataBakingTime(int pause_time)
	{
		throw new NotImplementedException();
	}
}
