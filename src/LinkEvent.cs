/// <summary>
/// Events that arrive through links from outside the game.
/// </summary>
public static class LinkEvent
{
	/// <summary>
	/// Off the device no link reaches the game, so there is nothing to handle.
	/// </summary>
	public static void Init(Data data)
	{
	}
}
