/// <summary>
/// The scene's main camera.
/// </summary>
public static class CameraObject
{
	/// <summary>
	/// The scene holds its camera (the engine stand-in's Camera.main makes one when missing), so
	/// there is nothing to set up.
	/// </summary>
	public static void Init()
	{
	}
}
