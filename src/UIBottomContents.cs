using System;
using UnityEngine;

/// <summary>
/// The bottom bar: the controller buttons, the work buttons and the status panels.
/// </summary>
public class UIBottomContents : MonoBehaviour
{
	/// <summary>What the bar shows.</summary>
	public enum Type
	{
		Controller,
		Status,
		MainStatus,
	}

	/// <summary>A controller button; the value indexes UIMission's CondController tables.</summary>
	public enum ControllerType
	{
		None = -1,
		Jobs,
	}

	/// <summary>A work button; the value indexes UIMission's CondWork tables.</summary>
	public enum WorkType
	{
		None = -1,
		Cooking,
	}

	/// <summary>Shows the basket of the worker chara_id.</summary>
	public void CreateWorkerBasket(int chara_id)
	{
		throw new NotImplementedException();
	}

	/// <summary>Unlocks what the mission item opens, once the bar can show it.</summary>
	public void PendingUnlock(Data.MissionData.CategoryType category_id, int item_id)
	{
		throw new NotImplementedException();
	}
}
