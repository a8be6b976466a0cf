/// <summary>
/// Events that arrive through links from outside the game.
/// </summary>
public static class LinkEvent
{
	/// <summary>
	/// No link reaches the game outside the device, so there is nothing to handle.
	/// </summary>
	public static void Init(Data data)
	{
	}
}
