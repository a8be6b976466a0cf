// Stand-in for the Unity engine: SceneManager (scenes are builders registered with Host).
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Loads the scene at the end of the frame (now when called outside a frame).</summary>
		public static void LoadScene(string sceneName)
		{
			Host.LoadScene(sceneName);
		}
	}
}
