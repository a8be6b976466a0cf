using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A vertically scrolled list; root holds the groups and their contents. While enabled, a drag
/// that starts inside the view (the BoxCollider2D on this object) moves root up and down within
/// the list's height.
/// </summary>
public class Scroller : MonoBehaviour
{
	public Transform root;

	/// <summary>Distance from a group's y to its first content and between two contents.</summary>
	private const float ContentsHeight = 0.155f;

	private List<Transform> groups = new List<Transform>();
	private List<List<Transform>> contents = new List<List<Transform>>();
	private float max_y;
	private bool dragging;
	private float last_y;

	/// <summary>
	/// Finds root/group_prefix(i+1)/contents_prefix(j+1) for item_max[i] contents per group.
	/// </summary>
	public void Init(int[] item_max, string group_prefix, string contents_prefix)
	{
		root = transform.Find("root");
		groups.Clear();
		contents.Clear();
		for (int i = 0; i < item_max.Length; i++)
		{
			Transform group = root.Find(group_prefix + (i + 1));
			List<Transform> list = new List<Transform>();
			for (int j = 0; j < item_max[i]; j++)
			{
				list.Add(group.Find(contents_prefix + (j + 1)));
			}
			groups.Add(group);
			contents.Add(list);
		}
		SetEnabled(false);
	}

	/// <summary>
	/// Puts each group at its y and its contents one under another at their x; the list then
	/// scrolls as far as its last content leaves the view.
	/// </summary>
	public void SetContents(ScrollData data)
	{
		float bottom = 0;
		for (int i = 0; i < data.groups.Count; i++)
		{
			ScrollData.Group group = data.groups[i];
			Utils.SetPosition(groups[i], new Vector2(groups[i].localPosition.x, group.y));
			for (int j = 0; j < group.contents.Count; j++)
			{
				ScrollData.Contents c = group.contents[j];
				Transform t = contents[i][c.id];
				Utils.SetPosition(t, new Vector2(c.x, -(j + 1) * ContentsHeight));
				bottom = Mathf.Min(bottom, group.y - (j + 1.5f) * ContentsHeight);
			}
		}
		BoxCollider2D view = GetComponent<BoxCollider2D>();
		float view_bottom = view.offset.y - view.size.y / 2;
		max_y = Mathf.Max(0, view_bottom - bottom);
		Utils.SetPosition(root, new Vector2(root.localPosition.x, 0));
	}

	/// <summary>Whether the list follows the pointer.</summary>
	public void SetEnabled(bool enabled)
	{
		this.enabled = enabled;
		dragging = false;
	}

	void Update()
	{
		Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		float y = transform.InverseTransformPoint(pos).y;
		if (Input.GetMouseButtonDown(0))
		{
			dragging = GetComponent<BoxCollider2D>().OverlapPoint(pos);
		}
		else if (dragging && Input.GetMouseButton(0))
		{
			float root_y = Mathf.Clamp(root.localPosition.y + y - last_y, 0, max_y);
			Utils.SetPosition(root, new Vector2(root.localPosition.x, root_y));
		}
		else
		{
			dragging = false;
		}
		last_y = y;
	}
}
