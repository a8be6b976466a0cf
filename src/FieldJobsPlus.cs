using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hire screen opened from FieldJobs: candidates (the ids not hired yet) to pick from. OK
/// hires the picked one (FieldJobs.FixAddParttimer), cancel closes the screen.
/// </summary>
public class FieldJobsPlus : Field
{
	/// <summary>The candidate picked.</summary>
	public CharacterJobsPlus current_dog;
	/// <summary>Workers hired so far; the price of the next one depends on it.</summary>
	public int current_worker_count;

	private FieldJobs jobs;
	private List<int> unused;
	private ButtonObject ok_button;
	private ButtonObject cancel_button;

	public void Init(Manager m, List<int> unused, FieldJobs jobs)
	{
		this.jobs = jobs;
		this.unused = unused;
		current_worker_count = ParttimeManager.GetWorkerCount();
		Init(m);
	}

	/// <summary>
	/// The candidates in the field's territory, the price of the next hire, and the buttons: OK
	/// stays off until an affordable candidate is picked.
	/// </summary>
	protected override void Post()
	{
		Territory territory = PickTerritory();

		for (int i = 0; i < unused.Count; i++) {
			CharacterJobsPlus c = CharacterJobsPlus.CreateJobsPlus(this, Character.Type.Dog, unused[i]);
			PickSlot(c, territory, i);
			c.CorrectZPos();
			c.FieldCookingMask();
			c.SetGraphics();
		}

		transform.Find("price").GetComponent<CustomText>().SetText(Price.BuyAddParttimer(current_worker_count).ToString());

		ok_button = transform.Find("ok_button").GetComponent<ButtonObject>();
		ok_button.Init();
		ok_button.GetComponent<TouchEvent>().ClickUp.AddListener(() => jobs.FixAddParttimer());
		ButtonDisabled(ok_button, 0.4f, false);

		cancel_button = transform.Find("cancel_button").GetComponent<ButtonObject>();
		cancel_button.Init();
		cancel_button.GetComponent<TouchEvent>().ClickUp.AddListener(() => jobs.CancelJobsPlus());
	}

	/// <summary>
	/// A candidate tapped: it is the one picked (outlined) and OK lights when the coins pay for it.
	/// </summary>
	public void TouchDogs(CharacterJobsPlus dog)
	{
		if (current_dog != null) {
			SetOutline(current_dog, MaterialData.Type.Character);
		}
		current_dog = dog;
		SetOutline(dog, MaterialData.Type.UIOutline);

		if (data.coin >= Price.BuyAddParttimer(current_worker_count)) {
			ButtonEnabled(ok_button);
		} else {
			ButtonDisabled(ok_button, 0.4f, false);
		}
	}

	private static void SetOutline(Character dog, MaterialData.Type type)
	{
		foreach (SpriteRenderer sr in dog.GetComponentsInChildren<SpriteRenderer>()) {
			MaterialData.SetMaterial(type, sr);
		}
	}

	/// <summary>Its buttons take no more touches while it closes.</summary>
	public override void Close(bool immediate = false)
	{
		ok_button.SetEnabled(false);
		cancel_button.SetEnabled(false);
		base.Close(immediate);
	}
}
