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
	/// Whether the mission category counts as achieved (gates food dragging for MakeCrepe).
	/// </summary>
	public static bool IsAchieved(Data.MissionData.CategoryType category)
	{
		throw new NotImplementedException();
	}

	public static bool IsAchieved(Data.MissionData.CategoryType category, int item_id)
	{
		return m.data.MissionAchievement(category, item_id) == 1;
	}

	public static bool SetMissionAchieved(Data.MissionData.CategoryType category, Data.MissionData.UID uid)
	{
		return SetMissionAchieved(category, (int)uid);
	}

	/// <summary>
	/// Records the item achieved and saves; true when it was not achieved before.
	/// </summary>
	public static bool SetMissionAchieved(Data.MissionData.CategoryType category, int item_id)
	{
		if (!m.data.SetMissionAchievement(category, item_id)) {
			return false;
		}
		m.data.Save();
		return true;
	}
}
