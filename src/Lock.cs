/// <summary>
/// Controls locked until a mission unlocks them.
/// </summary>
public class Lock
{
	public enum Types
	{
		Shop,
		Puzzle,
	}
}
