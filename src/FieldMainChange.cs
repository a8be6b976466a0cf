using UnityEngine;

/// <summary>
/// The screen opened from FieldJobs to change the lead dog: the rostered workers; the one
/// tapped becomes the lead dog (data.main_id) and the former lead takes its place in the roster
/// (FieldJobs.SetNewMainDog), then the screen closes. Cancel closes it unchanged.
/// </summary>
public class FieldMainChange : Field
{
	private FieldJobs jobs;
	private ButtonObject cancel_button;

	public void Init(Manager m, FieldJobs jobs)
	{
		this.jobs = jobs;
		Init(m);
	}

	protected override void Post()
	{
		Territory territory = PickTerritory();

		int slot = 0;
		for (int i = 0; i < data.store_data.Length; i++) {
			foreach (int id in data.store_data[i].visit_parttimer) {
				Character c = Character.Create(this, Character.Type.Dog, id);
				PickSlot(c, territory, slot);
				c.FieldCookingMask();
				c.SetGraphics();
				c.touch.SetUseDrag(false);
				c.touch.ClickUp.AddListener(() => Choose(c.id));
				dogs.Add(c);
				slot++;
			}
		}

		cancel_button = transform.Find("cancel_button").GetComponent<ButtonObject>();
		cancel_button.Init();
		cancel_button.GetComponent<TouchEvent>().ClickUp.AddListener(() => Close(false));
	}

	/// <summary>
	/// The worker becomes the lead dog, which has no part-timer state and no plate; the former
	/// lead takes its place in its area.
	/// </summary>
	private void Choose(int worker_id)
	{
		int prev_main = data.main_id;
		Data.AreaData.eArea prev_area = ParttimeManager.GetWorkerArea(worker_id);
		data.SetState(worker_id, ParttimeManager.eState.NONE);
		data.main_id = worker_id;
		jobs.SetNewMainDog(prev_area, prev_main, worker_id);
		ParttimeManager.ComparisonVisitAndKitchen();
		data.Save();
		Close(false);
	}

	/// <summary>
	/// Nothing here takes touches while it closes; the jobs field's change button (turned off
	/// when this opened) takes them again.
	/// </summary>
	public override void Close(bool immediate = false)
	{
		jobs.SetChangeEnabled(true);
		cancel_button.SetEnabled(false);
		foreach (Character c in dogs) {
			c.touch.SetEnabled(false);
		}
		base.Close(immediate);
	}
}
