using UnityEngine;

/// <summary>
/// The wagon's trash can.
/// </summary>
public class Trash : MonoBehaviour
{
	/// <summary>
	/// Draws the trash from sorting order order on; enabled says whether it takes touches itself
	/// (things are dropped on it by their rect, not by touch).
	/// </summary>
	public void Init(int order, bool enabled)
	{
		Utils.SetOrderInLayer(gameObject, order);
		foreach (BoxCollider2D collider in GetComponents<BoxCollider2D>())
		{
			collider.enabled = enabled;
		}
	}
}
