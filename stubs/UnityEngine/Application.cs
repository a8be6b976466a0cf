// Stand-in for the Unity engine: the application's platform, network state, paths and Quit (all settable by the host).
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		WindowsEditor = 7,
		Android = 11,
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork,
	}

	public static class Application
	{
		static string _persistentDataPath;

		public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsEditor;

		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>Default: the folder "save" under the working directory.</summary>
		public static string persistentDataPath
		{
			get { return _persistentDataPath ?? Path.Combine(Directory.GetCurrentDirectory(), "save"); }
			set { _persistentDataPath = value; }
		}

		/// <summary>Sends OnApplicationQuit and ends the player loop (Host.Quit).</summary>
		public static void Quit()
		{
			Host.Quit();
		}
	}
}
