using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers for transforms, animations, colors and lists.
/// </summary>
public static class Utils
{
	/// <summary>
	/// An axis-aligned rectangle in some local space, made from a position, a pivot (0..1) and a
	/// size, as a RectTransform is.
	/// </summary>
	public class Corner
	{
		public float left;
		public float right;
		public float bottom;
		public float top;

		public Corner()
		{
		}

		public Corner(Vector3 pos, Vector2 pivot, Vector2 size)
		{
			Set(pos, pivot, size);
		}

		public void Set(Vector3 pos, Vector2 pivot, Vector2 size)
		{
			left = pos.x - pivot.x * size.x;
			right = left + size.x;
			bottom = pos.y - pivot.y * size.y;
			top = bottom + size.y;
		}

		public void Clear()
		{
			left = right = bottom = top = 0f;
		}

		public bool Overlap(Corner other)
		{
			return left <= other.right && other.left <= right && bottom <= other.top && other.bottom <= top;
		}

		public bool OverlapPoint(Vector2 point)
		{
			return left <= point.x && point.x <= right && bottom <= point.y && point.y <= top;
		}
	}

	public static void Log(string message)
	{
		Debug.Log(message);
	}

	/// <summary>
	/// Instantiates the prefab at Resources/path under parent, named as the prefab.
	/// </summary>
	public static GameObject Load(string path, Transform parent)
	{
		GameObject prefab = Resources.Load<GameObject>(path);
		GameObject obj = Object.Instantiate(prefab, parent, false);
		obj.name = prefab.name;
		return obj;
	}

	/// <summary>
	/// Plays clip at speed (negative plays backwards) from normalizedTime (0 start, 1 end).
	/// </summary>
	public static void Play(Animation anim, string clip, float speed = 1f, float normalizedTime = 0f)
	{
		anim.Play(clip);
		AnimationState state = anim[clip];
		state.speed = speed;
		state.normalizedTime = normalizedTime;
	}

	public static void Play(Animator animator, string state, float speed)
	{
		animator.Play(state);
		animator.speed = speed;
	}

	/// <summary>
	/// Holds the default clip where it is.
	/// </summary>
	public static void Pause(Animation anim)
	{
		anim[anim.clip.name].speed = 0f;
	}

	/// <summary>
	/// Sets the local position, keeping z.
	/// </summary>
	public static void SetPosition(Transform transform, Vector2 pos)
	{
		transform.localPosition = new Vector3(pos.x, pos.y, transform.localPosition.z);
	}

	public static void SetPosition(Transform transform, Vector3 pos)
	{
		transform.localPosition = pos;
	}

	/// <summary>
	/// Moves the local position up to max_delta toward target; true once there.
	/// </summary>
	public static bool MoveTowards(Transform transform, Vector2 target, float max_delta)
	{
		Vector2 pos = Vector2.MoveTowards(transform.localPosition, target, max_delta);
		SetPosition(transform, pos);
		return pos == target;
	}

	/// <summary>
	/// Draws the object's sprites from order up, keeping their order among themselves.
	/// </summary>
	public static void SetOrderInLayer(GameObject obj, int order)
	{
		SpriteRenderer[] list = obj.GetComponentsInChildren<SpriteRenderer>();
		if (list.Length == 0) {
			return;
		}
		int min = int.MaxValue;
		foreach (SpriteRenderer sr in list) {
			min = Mathf.Min(min, sr.sortingOrder);
		}
		foreach (SpriteRenderer sr in list) {
			sr.sortingOrder = order + sr.sortingOrder - min;
		}
	}

	/// <summary>
	/// Adds the sprites of parent's children to list; recursive: of all descendants.
	/// </summary>
	public static void SetList(Transform parent, List<SpriteRenderer> list, bool recursive)
	{
		for (int i = 0; i < parent.childCount; ++i) {
			Transform child = parent.GetChild(i);
			SpriteRenderer sr = child.GetComponent<SpriteRenderer>();
			if (sr != null) {
				list.Add(sr);
			}
			if (recursive) {
				SetList(child, list, true);
			}
		}
	}

	public static Color Alpha(Color color, float alpha)
	{
		return new Color(color.r, color.g, color.b, alpha);
	}

	/// <summary>
	/// current as a fraction of max.
	/// </summary>
	public static float Per(float current, float max)
	{
		return current / max;
	}

	/// <summary>
	/// Rounds up to the third decimal.
	/// </summary>
	public static Vector2 Ceil3rd(Vector2 v)
	{
		return new Vector2(Mathf.Ceil(v.x * 1000f) / 1000f, Mathf.Ceil(v.y * 1000f) / 1000f);
	}

	/// <summary>
	/// An index drawn with the given weights, e.g. { 80, 20 } gives 0 four times in five.
	/// </summary>
	public static int GetRandomIndex(int[] weights)
	{
		int total = 0;
		foreach (int w in weights) {
			total += w;
		}
		int r = Random.Range(0, total);
		for (int i = 0; i < weights.Length; ++i) {
			if (r < weights[i]) {
				return i;
			}
			r -= weights[i];
		}
		return weights.Length - 1;
	}

	public static void CheckAdd<T>(List<T> list, T item)
	{
		if (!list.Contains(item)) {
			list.Add(item);
		}
	}
}
