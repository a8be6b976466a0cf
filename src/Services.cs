/// <summary>
/// Stand-in for the game service sign-in: nobody is ever signed in.
/// </summary>
public static class Services
{
	/// <summary>
	/// Nothing to sign in to, so nothing is set up.
	/// </summary>
	public static void Init(Manager manager)
	{
	}
}
