// Stand-in for the Unity engine: SceneManager and Scene (scenes are builders registered with Host).
using System;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		/// <summary>Loads the scene at the end of the frame (now when called outside a frame).</summary>
		public static void LoadScene(string sceneName)
		{
			Host.LoadScene(sceneName);
		}

		public static Scene GetActiveScene()
		{
			Scene s = new Scene();
			s.name = Host.active_scene;
			return s;
		}
	}
}
