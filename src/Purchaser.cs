using UnityEngine;

/// <summary>
/// Stand-in for the store billing: it is set up, nothing is ever bought, so data.purchase stays
/// unpaid.
/// </summary>
public class Purchaser : MonoBehaviour
{
	private static Purchaser instance;

	/// <summary>
	/// Builds the singleton on first call.
	/// </summary>
	public static Purchaser Init(Manager manager)
	{
		if (instance == null)
		{
			var obj = new GameObject("Purchaser");
			instance = obj.AddComponent<Purchaser>();
			DontDestroyOnLoad(obj);
		}
		return instance;
	}
}
