using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The wagon's trash can.
/// </summary>
public class Trash : MonoBehaviour
{
	/// <summary>
	/// The end event of the trash's animations (TrashJump, TrashGrowing): called when one has
	/// played to its end.
	/// </summary>
	public UnityAction end_anim;
	private bool playing;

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

	private void Update()
	{
		bool now = GetComponent<Animation>().isPlaying;
		if (playing && !now && end_anim != null)
		{
			end_anim();
		}
		playing = now;
	}
}
