using UnityEngine;

/// <summary>
/// The feeling balloon ("feels") over a character: a smile, or the food it wants.
/// </summary>
public class Feels : MonoBehaviour
{
	public enum Type
	{
		None,
		Smile,
		BitterSmile,
		Strawberry,
		Banana,
		Grape,
		Fish,
		Mushroom,
	}

	public enum BalloonType
	{
		Simple,
	}

	private SpriteRenderer balloon;
	private SpriteRenderer icon;

	/// <summary>
	/// A balloon ("feels") over owner, drawn above the characters of m; nothing shows until a Set.
	/// </summary>
	public static Feels Create(Manager m, Character owner)
	{
		GameObject obj = Utils.Load("Prefab/Feels", owner.transform);
		obj.name = "feels";
		Feels feels = obj.GetComponent<Feels>();
		feels.balloon = obj.transform.Find("balloon").GetComponent<SpriteRenderer>();
		feels.icon = obj.transform.Find("icon").GetComponent<SpriteRenderer>();
		feels.balloon.enabled = false;
		feels.icon.enabled = false;
		feels.balloon.sortingOrder = m.last_order_in_layer;
		feels.icon.sortingOrder = m.last_order_in_layer + 1;
		return feels;
	}

	/// <summary>Drawn inside the field's mask.</summary>
	public void FieldMask()
	{
		balloon.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
		icon.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
	}

	public void SetSmile()
	{
		SetIcon(Type.Smile);
	}

	public void SetBitterSmile()
	{
		SetIcon(Type.BitterSmile);
	}

	/// <summary>The food wanted (Strawberry..Mushroom).</summary>
	public void SetHarvest(Type type)
	{
		SetIcon(type);
	}

	public void SetBalloon(BalloonType type)
	{
		balloon.sprite = Resources.Load<Sprite>("Sprite/Feels/Balloon" + type);
		balloon.enabled = true;
	}

	private void SetIcon(Type type)
	{
		icon.sprite = Resources.Load<Sprite>("Sprite/Feels/" + type);
		icon.enabled = true;
	}

	public void SetPosition(Vector2 pos)
	{
		Utils.SetPosition(transform, pos);
	}
}
