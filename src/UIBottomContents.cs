using System;
using System.Collections.Generic;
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

	private Manager m;

	public void Init(Manager m)
	{
		this.m = m;
		InitMission();
		InitController();
		InitWork();
	}

	/// <summary>
	/// Each controller button ("Controller/(ControllerType)") opens its field; pressed while a
	/// field is open, it closes that field.
	/// </summary>
	private void InitController()
	{
		foreach (ControllerType type in Enum.GetValues(typeof(ControllerType))) {
			if (type == ControllerType.None) {
				continue;
			}
			ControllerType t = type;
			ButtonObject button = transform.Find("Controller/" + t).GetComponent<ButtonObject>();
			button.Init();
			button.GetComponent<TouchEvent>().ClickUp.AddListener(() => {
				if (UI.GetField() == null) {
					UI.OpenControllerField(t);
				} else {
					UI.CancelControllerButton(t);
				}
			});
		}
	}

	/// <summary>
	/// Each work button ("Controller/Work/(WorkType)") opens its field; pressed while a field is
	/// open, it cancels that field.
	/// </summary>
	private void InitWork()
	{
		foreach (WorkType type in Enum.GetValues(typeof(WorkType))) {
			if (type == WorkType.None) {
				continue;
			}
			WorkType t = type;
			ButtonObject button = transform.Find("Controller/Work/" + t).GetComponent<ButtonObject>();
			button.Init();
			button.GetComponent<TouchEvent>().ClickUp.AddListener(() => {
				if (UI.GetField() == null) {
					UI.OpenWorkField(t);
				} else {
					UI.CancelWorkButton(t);
				}
			});
		}
	}

	/// <summary>Shows the panel of type (children "Controller", "Status", "MainStatus"), hides the others.</summary>
	public void Show(Type type)
	{
		foreach (Type t in Enum.GetValues(typeof(Type))) {
			transform.Find(t.ToString()).gameObject.SetActive(t == type);
		}
		if (type == Type.Controller) {
			Unlock();
		}
	}

	/// <summary>Shows the basket of the worker chara_id in the status panel: one food icon per harvested food.</summary>
	public void CreateWorkerBasket(int chara_id)
	{
		Transform basket = transform.Find("Status/basket");
		foreach (Transform food in basket) {
			Destroy(food.gameObject);
		}
		List<Data.eFoodType> harvest = m.data.worker[chara_id].harvest;
		for (int i = 0; i < harvest.Count; ++i) {
			GameObject food = new GameObject("food_" + (i + 1));
			food.transform.SetParent(basket, false);
			food.AddComponent<SpriteRenderer>().sprite = SpriteCommon.GetFoodUI(harvest[i]);
		}
	}

	// ---- missions: the mission button and the locks ----

	/// <summary>Missions achieved whose locks the controller panel has not yet opened.</summary>
	private List<KeyValuePair<Data.MissionData.CategoryType, int>> pending = new List<KeyValuePair<Data.MissionData.CategoryType, int>>();

	/// <summary>
	/// The mission button ("mission_button") opens the mission list; each lock's mark
	/// ("Controller/(Lock.Types)/lock") shows while locked, and a touch on it shows the hint of
	/// the mission that opens it.
	/// </summary>
	private void InitMission()
	{
		ButtonObject mission_button = transform.Find("mission_button").GetComponent<ButtonObject>();
		mission_button.Init();
		mission_button.GetComponent<TouchEvent>().ClickUp.AddListener(() => UIMission.Open(m));
		foreach (Lock.Types type in Enum.GetValues(typeof(Lock.Types))) {
			Lock.Types t = type;
			Transform mark = LockMark(t);
			mark.GetComponent<SpriteRenderer>().sprite = SpriteCommon.GetLockIcon();
			mark.gameObject.AddComponent<BoxCollider2D>();
			mark.GetComponent<TouchEvent>().ClickUp.AddListener(() => {
				UIMission mission = UIMission.Condition(m, Lock.GetCategory(t), Lock.GetItem(t));
				if (mission != null) {
					mission.SetPosition(t);
				}
			});
			mark.gameObject.SetActive(Lock.IsLocked(m.data, t));
		}
	}

	private Transform LockMark(Lock.Types type)
	{
		return transform.Find("Controller/" + type + "/lock");
	}

	/// <summary>Unlocks what the mission item opens, once the bar shows its controller panel.</summary>
	public void PendingUnlock(Data.MissionData.CategoryType category_id, int item_id)
	{
		pending.Add(new KeyValuePair<Data.MissionData.CategoryType, int>(category_id, item_id));
		Unlock();
	}

	/// <summary>With the controller panel shown, the locks of the pending missions open.</summary>
	private void Unlock()
	{
		if (!transform.Find(Type.Controller.ToString()).gameObject.activeSelf) {
			return;
		}
		foreach (KeyValuePair<Data.MissionData.CategoryType, int> p in pending) {
			foreach (Lock.Types type in Enum.GetValues(typeof(Lock.Types))) {
				if (Lock.GetCategory(type) == p.Key && Lock.GetItem(type) == p.Value) {
					LockMark(type).gameObject.SetActive(false);
				}
			}
		}
		pending.Clear();
	}
}
