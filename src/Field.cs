using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A sub-scene opened on top of the scene (cooking, jobs, shop, harvest, ...). It is a Manager for
/// its own characters and territories; the scene's Manager is m.
/// </summary>
public class Field : Manager
{
	/// <summary>
	/// HarvestStrawberry..HarvestMushroom stay together and in this order: Manager compares them
	/// as a range, in the order of ParttimeManager's GO_FARM_/FARM_ states.
	/// </summary>
	public enum Type
	{
		Map,
		Jobs,
		Shop,
		Furniture,
		Clothes,
		Setting,
		Cooking,
		FreeCooking,
		Flyers,
		HarvestStrawberry,
		HarvestBanana,
		HarvestGrape,
		HarvestFish,
		HarvestMushroom,
	}

	public Type type;
	protected Manager m;
	protected State state = State.None;
	protected float frame_speed = 1.0f;
	protected UnityAction cancel_touch_event;

	/// <summary>
	/// Hides Manager's Awake (messages are found on the most derived class first): a field is set
	/// up by Init(Manager), never by Manager.Init.
	/// </summary>
	private void Awake()
	{
	}

	/// <summary>Hides Manager's Update: running time and the back key belong to the scene's Manager.</summary>
	private void Update()
	{
		FieldUpdate();
	}

	/// <summary>Hides Manager's: the scene's Manager saves and measures the time away.</summary>
	private void OnApplicationPause(bool pauseStatus)
	{
	}

	/// <summary>Hides Manager's: the scene's Manager saves on quit.</summary>
	private void OnApplicationQuit()
	{
	}

	public virtual void Init(Manager m)
	{
		throw new NotImplementedException();
	}

	/// <summary>Called once the field's territories are set; the base has nothing to place.</summary>
	protected virtual void Post()
	{
	}

	/// <summary>Called when the open sequence ends; the base has nothing to enable.</summary>
	protected virtual void CompletedOpen(bool first_time)
	{
	}

	public virtual void Close(bool immediate = false)
	{
		throw new NotImplementedException();
	}

	protected void FieldUpdate()
	{
		throw new NotImplementedException();
	}

	/// <summary>Speed of the frame's open and close animation.</summary>
	public void SetFrameSpeed(float speed)
	{
		frame_speed = speed;
	}

	/// <summary>Called when a touch outside the field cancels it.</summary>
	protected void SetCancelTouchEvent(UnityAction callback)
	{
		cancel_touch_event = callback;
	}

	protected void ButtonEnabled(ButtonObject button)
	{
		throw new NotImplementedException();
	}

	protected void ButtonDisabled(ButtonObject button, bool enabled)
	{
		throw new NotImplementedException();
	}

	protected void ButtonDisabled(ButtonObject button, float alpha, bool enabled)
	{
		throw new NotImplementedException();
	}

	protected void ShowNative(Type type)
	{
		throw new NotImplementedException();
	}

	public bool IsImpossibleWork()
	{
		throw new NotImplementedException();
	}
}
