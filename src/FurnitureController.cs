using UnityEngine;

/// <summary>
/// The bottom bar's controls while the player rearranges furniture (makeover).
/// </summary>
public class FurnitureController : MonoBehaviour
{
	/// <summary>The live controller, or null.</summary>
	public static FurnitureController instance { get; private set; }

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// True while a makeover (a live controller) is running.
	/// </summary>
	public static bool IsMakeover()
	{
		return instance != null;
	}
}
