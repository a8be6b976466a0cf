/// <summary>
/// Date-based events.
/// </summary>
public static class DateManager
{
	/// <summary>The game has no date-based event, so nothing is set up.</summary>
	public static void Init(Manager m)
	{
	}
}
