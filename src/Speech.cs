using UnityEngine;

/// <summary>
/// A speech balloon over a character.
/// </summary>
public class Speech : MonoBehaviour
{
	public enum TextPattern
	{
		SEE_YOU,
		SEE_YOU2,
		SEE_YOU2_JA,
		THANK_YOU,
		DELIVERY,
	}

	/// <summary>
	/// A balloon under owner at pos showing the speech sprite name (texts are sprites).
	/// </summary>
	public static Speech Create(Character owner, string name, Vector2 pos)
	{
		GameObject obj = new GameObject("speech");
		obj.layer = owner.gameObject.layer;
		obj.transform.SetParent(owner.transform, false);
		Utils.SetPosition(obj.transform, pos);
		obj.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprite/Speech/Balloon");
		SpriteRenderer text = obj.transform.Find("text").GetComponent<SpriteRenderer>();
		text.sprite = Resources.Load<Sprite>("Sprite/Speech/" + name);
		text.sortingOrder = 1;
		return obj.AddComponent<Speech>();
	}

	/// <summary>
	/// Sorts the balloon's renderers from <paramref name="order"/> on; returns the next free order.
	/// </summary>
	public int SetOrderInLayer(int order)
	{
		return Territory.SortRenderers(GetComponentsInChildren<SpriteRenderer>(), order);
	}
}
