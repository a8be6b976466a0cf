using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Makes its object touchable: the TouchManager owning it sends ClickUp on a release without a
/// drag, and DragStart/Drag/DragEnd when the pointer moves while use_drag is set. Hit through the
/// BoxCollider2D on the same object.
/// </summary>
public class TouchEvent : MonoBehaviour
{
	public class Param
	{
		/// <summary>The pointer in world space at the last event.</summary>
		public Vector3 pos;
		/// <summary>A value the owner attaches (e.g. an item index).</summary>
		public int value1;
	}

	public UnityEvent ClickUp = new UnityEvent();
	public UnityEvent DragStart = new UnityEvent();
	public UnityEvent Drag = new UnityEvent();
	public UnityEvent DragEnd = new UnityEvent();
	public Param param = new Param();
	public bool use_drag;

	public void SetEnabled(bool enabled)
	{
		this.enabled = enabled;
	}

	public void SetUseDrag(bool use_drag)
	{
		this.use_drag = use_drag;
	}
}
