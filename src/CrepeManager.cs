using System;
using UnityEngine;

/// <summary>
/// Drives the plates' crepes of a store by time (BAKING, then BAKED when the bake time is up, then
/// BURNT a while later) and tells the current wagon about each change.
/// </summary>
public static class CrepeManager
{
	private static Data data;
	private static Data.StoreData store;
	/// <summary>
	/// Seconds a baked crepe keeps before it burns.
	/// </summary>
	public const int BURNT_TIME = 20;
	/// <summary>
	/// The customer last served (CustomerManager.FixCrepeConfirmCustomer), for GiftCrepe.
	/// </summary>
	public static int served_customer = -1;
	private static long origin = DateTime.Now.Ticks;

	/// <summary>
	/// The crepes' clock in DateTime ticks: the wall clock at start (or the latest step saved, if
	/// later), run on by the loop's time (Time.time), so baking follows the frames the game runs.
	/// </summary>
	private static long Now()
	{
		return origin + (long)(Time.time * TimeSpan.TicksPerSecond);
	}

	/// <summary>
	/// Keeps the save data and the store of the wagon scene.
	/// </summary>
	public static void Init(Data data, Data.StoreData store)
	{
		CrepeManager.data = data;
		CrepeManager.store = store;
		// A run stepped faster than the wall clock saves step times ahead of it; the clock goes on
		// from there, else a saved crepe would wait out that lead.
		foreach (var s in data.store_data)
		{
			foreach (var plate in s.plates)
			{
				origin = Math.Max(origin, plate.cook_crepe.start_time - (long)(Time.time * TimeSpan.TicksPerSecond));
			}
		}
	}

	/// <summary>
	/// Starts baking the crepe; it is baked after timer seconds.
	/// </summary>
	public static void Baking(Data.StoreData.Crepe crepe, int timer)
	{
		crepe.start_time = Now();
		crepe.limit = timer;
		crepe.food_type = Data.eFoodType.NONE;
		SetState(crepe, Data.StoreData.Crepe.eState.BAKING);
	}

	/// <summary>
	/// Moves the store's plates on by time: BAKING to BAKED when the time is up, BAKED to BURNT
	/// BURNT_TIME seconds later. While the time away is simulated, each call counts as a second.
	/// A crepe of the wagon's store baked while the cooking field is open is MakeCrepe item 1.
	/// </summary>
	public static void Monitoring(Data.StoreData store)
	{
		foreach (var plate in store.plates)
		{
			var crepe = plate.cook_crepe;
			if (Manager.IsRestart())
			{
				crepe.start_time -= TimeSpan.TicksPerSecond;
			}
			long now = Now();
			if (crepe.state == Data.StoreData.Crepe.eState.BAKING && now >= crepe.GetLimit())
			{
				crepe.start_time = crepe.GetLimit();
				crepe.limit = BURNT_TIME;
				SetState(crepe, Data.StoreData.Crepe.eState.BAKED);
				if (store == CrepeManager.store && UI.GetField() is FieldCooking) {
					Tutorial.SetMissionAchieved(Data.MissionData.CategoryType.MakeCrepe, 1);
				}
			}
			if (crepe.state == Data.StoreData.Crepe.eState.BAKED && now >= crepe.GetLimit())
			{
				SetState(crepe, Data.StoreData.Crepe.eState.BURNT);
			}
		}
	}

	/// <summary>
	/// A baked crepe gets its topping and becomes COMPLETE.
	/// </summary>
	public static void Complete(Data.StoreData.Crepe crepe, Data.eFoodType type)
	{
		crepe.food_type = type;
		SetState(crepe, Data.StoreData.Crepe.eState.COMPLETE);
	}

	/// <summary>
	/// Empties the plate (NONE).
	/// </summary>
	public static void Clean(Data.StoreData.Crepe crepe)
	{
		SetState(crepe, Data.StoreData.Crepe.eState.NONE);
		crepe.food_type = Data.eFoodType.NONE;
	}

	/// <summary>
	/// Shifts the baking and baked times of every store by the seconds the game was paused.
	/// </summary>
	public static void UpdataBakingTime(int pause_time)
	{
		foreach (var s in data.store_data)
		{
			foreach (var plate in s.plates)
			{
				var crepe = plate.cook_crepe;
				if (crepe.state == Data.StoreData.Crepe.eState.BAKING || crepe.state == Data.StoreData.Crepe.eState.BAKED)
				{
					crepe.start_time += pause_time * TimeSpan.TicksPerSecond;
				}
			}
		}
	}

	/// <summary>
	/// Writes the crepe's state through Data.SetCrepeState (which tells the wagon).
	/// </summary>
	private static void SetState(Data.StoreData.Crepe crepe, Data.StoreData.Crepe.eState state)
	{
		for (int area = 0; area < data.store_data.Length; area++)
		{
			int plate_id = Array.FindIndex(data.store_data[area].plates, p => p.cook_crepe == crepe);
			if (plate_id != -1)
			{
				data.SetCrepeState(area, plate_id, state);
				return;
			}
		}
	}

	/// <summary>
	/// Tells the wagon on show that plate plate_id of store changed from old_state (Data.SetCrepeState
	/// calls it). Crepes the open cooking field carries away itself are not told to leave.
	/// </summary>
	public static void Changed(Data.StoreData s, int plate_id, Data.StoreData.Crepe.eState old_state)
	{
		if (s != store || Manager.IsRestart())
		{
			return;
		}
		var plate = s.plates[plate_id];
		var crepe = plate.cook_crepe;
		if (crepe.state == Data.StoreData.Crepe.eState.BAKING)
		{
			Manager.BakingCrepe(plate_id, crepe.limit);
		}
		else if (crepe.state == Data.StoreData.Crepe.eState.BAKED)
		{
			Manager.BakedCrepe(plate_id, crepe.start_time);
		}
		else if (crepe.state == Data.StoreData.Crepe.eState.COMPLETE)
		{
			Manager.CompleteCrepe(plate_id, crepe.food_type);
		}
		else if (crepe.state == Data.StoreData.Crepe.eState.BURNT)
		{
			Manager.BurntCrepe(plate_id);
		}
		else if (crepe.state == Data.StoreData.Crepe.eState.NONE && !(UI.GetField() is FieldCooking))
		{
			if (old_state == Data.StoreData.Crepe.eState.BURNT)
			{
				Manager.TrashCrepe(plate_id, Character.Type.Dog, plate.use_chara);
			}
			else if (old_state == Data.StoreData.Crepe.eState.COMPLETE)
			{
				Manager.GiftCrepe(plate_id, Character.Type.Dog, plate.use_chara, served_customer);
			}
		}
	}
}
