/// <summary>
/// Holds the scene manager for date-based events.
/// </summary>
public static class DateManager
{
	private static Manager m;

	public static void Init(Manager m)
	{
		DateManager.m = m;
	}
}
