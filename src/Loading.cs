using UnityEngine.SceneManagement;

/// <summary>
/// Scene changes. A scene's Manager calls Init for the scene it is; Next loads another scene by its
/// Scene name. state is Loading from Next until the new scene's Init.
/// </summary>
public static class Loading
{
	public enum Scene
	{
		Wagon,
		Villa,
		Puzzle,
	}

	public enum State
	{
		None,
		Loading,
	}

	public static State state = State.None;
	/// <summary>The current scene and its id (the wagon's area; -1 when it has none).</summary>
	public static Scene scene;
	public static int id = -1;

	public static void Init(Scene scene, int id = -1)
	{
		Loading.scene = scene;
		Loading.id = id;
		state = State.None;
	}

	/// <summary>
	/// The scene is loaded by name ("Wagon", "Villa", "Puzzle"); the wagon scene takes its area from
	/// the save's main_area, so id is kept but not part of the name.
	/// </summary>
	public static void Next(Scene scene, int id = -1)
	{
		Loading.scene = scene;
		Loading.id = id;
		state = State.Loading;
		SceneManager.LoadScene(scene.ToString());
	}

	/// <summary>
	/// Whether the help shown on the loading screen is open. Scenes load at the end of the frame
	/// with no loading screen, so it never is.
	/// </summary>
	public static bool IsHelpShow()
	{
		return false;
	}
}
