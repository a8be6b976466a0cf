/// <summary>
/// Controls locked until a mission unlocks them: the bar's Shop and Puzzle buttons.
/// </summary>
public class Lock
{
	public enum Types
	{
		Shop,
		Puzzle,
	}

	/// <summary>The mission item that unlocks each lock, by (int)Types.</summary>
	private static readonly Data.MissionData.CategoryType[] Category = { Data.MissionData.CategoryType.Earnings, Data.MissionData.CategoryType.Lifework };
	private static readonly int[] Item = { (int)Data.MissionData.UID.Earnings_2, 2 };

	public static Data.MissionData.CategoryType GetCategory(Types type)
	{
		return Category[(int)type];
	}

	public static int GetItem(Types type)
	{
		return Item[(int)type];
	}

	public static bool IsLocked(Data data, Types type)
	{
		return data.MissionAchievement(GetCategory(type), GetItem(type)) == 0;
	}
}
