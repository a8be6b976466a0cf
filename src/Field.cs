using System;
using System.Collections;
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

	/// <summary>The field's open animation; played backwards it closes the field.</summary>
	private const string OpenAnim = "FieldOpen";

	public Type type;
	protected Manager m;
	protected State state = State.None;
	protected float frame_speed = 1.0f;
	protected UnityAction cancel_touch_event;
	private bool screen_touched;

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

	/// <summary>
	/// Hides Manager's: the scene's Manager saves and measures the time away. A jobs field's
	/// workers are saved as no longer preparing, as its Close would: the scene may reload or end
	/// without it.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			ClearPreparing();
		}
	}

	/// <summary>Hides Manager's: the scene's Manager saves on quit. A jobs field's workers as on pause.</summary>
	private void OnApplicationQuit()
	{
		ClearPreparing();
	}

	private void ClearPreparing()
	{
		FieldJobs jobs = this as FieldJobs;
		if (jobs != null)
		{
			jobs.ClearAllPreparing();
			data.Save();
		}
	}

	/// <summary>
	/// Sets the field up on the scene's Manager m: its territories, its own copy of the main dog,
	/// the open animation, Post(); CompletedOpen(true) once the animation has played.
	/// </summary>
	public virtual void Init(Manager m)
	{
		this.m = m;
		data = m.data;
		area = m.area;
		scene_type = SceneType.Field;
		SetTerritory();

		Data.Worker worker = data.worker[data.main_id];
		main_dog = Character.Create(this, Character.Type.Dog, data.main_id);
		main_dog.name = "main_" + main_dog.name;
		main_dog.AddClothesHead(worker.clothes.head);
		main_dog.AddClothesTops(worker.clothes.tops);
		main_dog.AddClothesBottoms(worker.clothes.bottoms);
		main_dog.SetGraphics();

		state = State.Open;
		Animation anim = GetComponent<Animation>();
		Utils.Play(anim, OpenAnim, frame_speed, 0f);
		Post();
		StartCoroutine(Opening(anim));
	}

	private IEnumerator Opening(Animation anim)
	{
		while (anim.isPlaying)
		{
			yield return null;
		}
		state = State.Running;
		CompletedOpen(true);
	}

	/// <summary>
	/// A screen to pick a dog from (hiring, lead change): the main dog stands in FieldOutside,
	/// the dogs to pick from in slots five a row from the top left.
	/// </summary>
	protected Territory PickTerritory()
	{
		Territory territory = GetTerritory(Territory.Type.FieldOutside);
		main_dog.SetTerritory(territory);
		Utils.SetPosition(main_dog.transform, territory.transform.localPosition);
		main_dog.FieldCookingMask();
		return territory;
	}

	protected void PickSlot(Character c, Territory territory, int slot)
	{
		Clothes.Set clothes = data.worker[c.id].clothes;
		c.AddClothesHead(clothes.head);
		c.AddClothesTops(clothes.tops);
		c.AddClothesBottoms(clothes.bottoms);
		c.SetTerritory(territory);
		Utils.SetPosition(c.transform, new Vector2(-1.6f + 0.8f * (slot % 5), 1.4f - 1.0f * (slot / 5)));
	}

	/// <summary>Called once the field's territories are set; the base has nothing to place.</summary>
	protected virtual void Post()
	{
	}

	/// <summary>Called when the open sequence ends; the base has nothing to enable.</summary>
	protected virtual void CompletedOpen(bool first_time)
	{
	}

	/// <summary>
	/// Removes the field: at once when immediate, else after the open animation played backwards.
	/// Subclasses hand their characters back to the scene first.
	/// </summary>
	public virtual void Close(bool immediate = false)
	{
		state = State.Close;
		StopAllCoroutines();
		if (immediate)
		{
			Destroy(gameObject);
		}
		else
		{
			Sound.PlaySe(Sound.SeType.FieldClose);
			StartCoroutine(Closing());
		}
	}

	private IEnumerator Closing()
	{
		Animation anim = GetComponent<Animation>();
		Utils.Play(anim, OpenAnim, -frame_speed, 1f);
		while (anim.isPlaying)
		{
			yield return null;
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// Once a frame from the field's Update: drawing order and z of the field's characters, and
	/// the cancel event when a touch lands outside every touch event.
	/// </summary>
	protected void FieldUpdate()
	{
		if (state == State.None)
		{
			return;
		}
		SetOrderInLayer();
		SetPositionZ();

		bool touched = m.tm.IsExecuteScreenTouchEvent();
		if (touched && !screen_touched && state == State.Running && cancel_touch_event != null)
		{
			cancel_touch_event();
		}
		screen_touched = touched;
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

	/// <summary>Shows the button fully and lets it take touches.</summary>
	protected void ButtonEnabled(ButtonObject button)
	{
		SetButtonAlpha(button, 1f);
		button.SetEnabled(true);
	}

	/// <summary>Keeps the button's look; enabled says whether it takes touches.</summary>
	protected void ButtonDisabled(ButtonObject button, bool enabled)
	{
		button.SetEnabled(enabled);
	}

	/// <summary>Dims the button to alpha; enabled says whether it takes touches.</summary>
	protected void ButtonDisabled(ButtonObject button, float alpha, bool enabled)
	{
		SetButtonAlpha(button, alpha);
		button.SetEnabled(enabled);
	}

	private static void SetButtonAlpha(ButtonObject button, float alpha)
	{
		foreach (SpriteRenderer sr in button.GetComponentsInChildren<SpriteRenderer>())
		{
			sr.color = Utils.Alpha(sr.color, alpha);
		}
	}

	/// <summary>The native ad shown over a field of this type.</summary>
	protected void ShowNative(Type type)
	{
		m.ShowNativeAds();
	}

	/// <summary>True while the field is open and running, so the player may work in it.</summary>
	public bool IsImpossibleWork()
	{
		return state == State.Running;
	}
}
