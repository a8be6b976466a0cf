using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns the pointer into TouchEvent calls. The touched event is the enabled TouchEvent on the
/// nearest (lowest z) collider under the pointer; it belongs to the nearest initialised
/// TouchManager above it, or to the scene Manager's, and only that one sends its events.
/// </summary>
public class TouchManager : MonoBehaviour
{
	public enum Mode
	{
		Ignore,
		Main,
		Occupied,
	}

	/// <summary>No touch at all.</summary>
	public const Mode Ignore = Mode.Ignore;
	/// <summary>Touch events, and touches on the screen outside them.</summary>
	public const Mode MainMode = Mode.Main;
	/// <summary>Another layer occupies the screen: touch events only.</summary>
	public const Mode OccupiedMode = Mode.Occupied;

	private static List<TouchManager> managers = new List<TouchManager>();

	private Mode mode = Mode.Ignore;
	private Camera target_camera;
	private TouchEvent target;
	private Vector3 press_pos;
	private bool dragging;
	private bool screen_touch;

	public void Init()
	{
		if (!managers.Contains(this)) {
			managers.Add(this);
		}
		target_camera = Camera.main;
		mode = Mode.Main;
	}

	public void SetMode(Mode mode)
	{
		this.mode = mode;
	}

	public void SetTargetCamera(Camera camera)
	{
		target_camera = camera;
	}

	/// <summary>True while a touch that began outside every touch event is held.</summary>
	public bool IsExecuteScreenTouchEvent()
	{
		return screen_touch;
	}

	void OnDestroy()
	{
		managers.Remove(this);
	}

	void Update()
	{
		if (mode == Mode.Ignore || target_camera == null) {
			target = null;
			dragging = false;
			screen_touch = false;
			return;
		}

		Vector3 pos = target_camera.ScreenToWorldPoint(Input.mousePosition);
		if (Input.GetMouseButtonDown(0)) {
			TouchEvent hit = Hit(pos);
			target = (hit != null && Owner(hit) == this) ? hit : null;
			press_pos = pos;
			dragging = false;
			screen_touch = hit == null && mode == Mode.Main;
		}
		if (target != null) {
			target.param.pos = pos;
			if (Input.GetMouseButtonUp(0)) {
				TouchEvent released = target;
				bool dragged = dragging;
				target = null;
				dragging = false;
				if (dragged) {
					released.DragEnd.Invoke();
				} else {
					released.ClickUp.Invoke();
				}
			} else if (Input.GetMouseButton(0)) {
				if (!dragging && target.use_drag && pos != press_pos) {
					dragging = true;
					target.DragStart.Invoke();
				}
				if (dragging) {
					target.Drag.Invoke();
				}
			}
		}
		if (Input.GetMouseButtonUp(0)) {
			screen_touch = false;
		}
	}

	private static TouchEvent Hit(Vector3 pos)
	{
		foreach (Collider2D c in Physics2D.OverlapPointAll(pos)) {
			foreach (TouchEvent touch in c.GetComponents<TouchEvent>()) {
				if (touch.enabled) {
					return touch;
				}
			}
		}
		return null;
	}

	private static TouchManager Owner(TouchEvent touch)
	{
		for (Transform t = touch.transform; t != null; t = t.parent) {
			TouchManager tm = managers.Find(a => a.transform == t);
			if (tm != null) {
				return tm;
			}
		}
		Manager scene = Manager.GetSceneManager();
		return scene != null ? scene.tm : null;
	}
}
