/// <summary>
/// Sets up what lives outside the scenes.
/// </summary>
public static class Boot
{
	/// <summary>
	/// The objects kept outside the scenes: the plugin's banner ad unless ads are removed. The ad
	/// stand-in has no banner, so nothing is built.
	/// </summary>
	public static void InitExteriorObj(bool no_ads)
	{
	}
}
