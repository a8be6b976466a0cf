/// <summary>
/// Sets up what lives outside the scenes.
/// </summary>
public static class Boot
{
	/// <summary>
	/// The banner ad is the only exterior object, shown unless ads are bought off; the ad
	/// stand-in shows no banner, so there is nothing to build.
	/// </summary>
	public static void InitExteriorObj(bool no_ads)
	{
	}
}
