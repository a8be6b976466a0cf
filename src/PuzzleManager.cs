using UnityEngine;

/// <summary>
/// Runs the puzzle scene; while it is up the game is in puzzle mode.
/// </summary>
public class PuzzleManager : MonoBehaviour
{
	private static PuzzleManager instance;

	void Awake()
	{
		instance = this;
	}

	public static bool IsPuzzleMode()
	{
		return instance != null;
	}

	/// <summary>
	/// Loads scene again (id as Loading.Next takes it).
	/// </summary>
	public static void ReLoadScene(Loading.Scene scene, int id)
	{
		Loading.Next(scene, id);
	}
}
