using System;

/// <summary>
/// The missions' progress, kept in the save data's mission achievements.
/// </summary>
public static class Tutorial
{
	/// <summary>Items of the Jobs mission category.</summary>
	public enum PARTTIME_MISSION
	{
		ADD_MEMBER_EASY,
		ADD_MEMBER_HARD,
	}

	private static Manager m;

	public static void Init(Manager m)
	{
		Tutorial.m = m;
	}

	/// <summary>
	/// Whether the mission item is achieved; without an item, the category's first (for MakeCrepe,
	/// the first bake by hand, which opens food dragging).
	/// </summary>
	public static bool IsAchieved(Data.MissionData.CategoryType category, int item_id = 0)
	{
		return m.data.MissionAchievement(category, item_id) == 1;
	}

	public static bool SetMissionAchieved(Data.MissionData.CategoryType category, Data.MissionData.UID uid)
	{
		return SetMissionAchieved(category, (int)uid);
	}

	/// <summary>
	/// Records the item achieved and saves, and shows its Completed banner; true when it was not
	/// achieved before. A tutorial item counts only once the one before it is achieved.
	/// </summary>
	public static bool SetMissionAchieved(Data.MissionData.CategoryType category, int item_id)
	{
		if (category == TutorialCategory && item_id > 0 && !IsAchieved(category, item_id - 1)) {
			return false;
		}
		if (!m.data.SetMissionAchievement(category, item_id)) {
			return false;
		}
		m.data.Save();
		UIMission.Completed(m, category, item_id, CompletedClosed);
		return true;
	}

	/// <summary>The tutorial: the MakeCrepe missions, done in item order.</summary>
	private const Data.MissionData.CategoryType TutorialCategory = Data.MissionData.CategoryType.MakeCrepe;

	/// <summary>
	/// After a Completed banner has slid away: the tutorial finished when its last mission was the
	/// one done, else the pickup of the tutorial's next mission.
	/// </summary>
	private static void CompletedClosed(Data.MissionData.CategoryType category, int item_id)
	{
		Closed(category, item_id);
		if (category == TutorialCategory && Array.IndexOf(m.data.mission[(int)TutorialCategory].achievement, 0) < 0) {
			// The finished screen pauses the game; its end resumes it.
			UIMission.TutorialFinished(m, (c, i) => Manager.Resume());
		} else {
			Pickup();
		}
	}

	/// <summary>Opens the pickup of the tutorial's next mission; none once all are done.</summary>
	public static void Pickup()
	{
		int next = Array.IndexOf(m.data.mission[(int)TutorialCategory].achievement, 0);
		if (next >= 0) {
			UIMission.Pickup(m, TutorialCategory, next, Closed);
		}
	}

	/// <summary>A closed pickup or banner gives the scene its touches back.</summary>
	private static void Closed(Data.MissionData.CategoryType category, int item_id)
	{
		m.tm.SetMode(TouchManager.MainMode);
	}
}
