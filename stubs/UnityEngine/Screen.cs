// Stand-in for the Unity engine: the screen, a fixed portrait phone screen in pixels (settable by the host).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 1136;
	}
}
