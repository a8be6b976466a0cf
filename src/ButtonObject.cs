using UnityEngine;

/// <summary>
/// A sprite button: bg, the button face and a mark under "contents", and a BoxCollider2D that
/// takes the touch while enabled.
/// </summary>
public class ButtonObject : MonoBehaviour
{
	private SpriteRenderer bg;
	private SpriteRenderer button;
	private SpriteRenderer mark;

	public void Init()
	{
		bg = transform.Find("contents/bg").GetComponent<SpriteRenderer>();
		button = transform.Find("contents/button").GetComponent<SpriteRenderer>();
		mark = transform.Find("contents/mark").GetComponent<SpriteRenderer>();
	}

	public void SetEnabled(bool enabled)
	{
		GetComponent<BoxCollider2D>().enabled = enabled;
	}

	public void SetBgColor(Color color)
	{
		bg.color = color;
	}

	public void SetButtonColor(Color color)
	{
		button.color = color;
	}

	public void SetMarkColor(Color color)
	{
		mark.color = color;
	}

	/// <summary>The order of the topmost sprite.</summary>
	public int GetOrderInLayer()
	{
		return Mathf.Max(bg.sortingOrder, button.sortingOrder, mark.sortingOrder);
	}
}
