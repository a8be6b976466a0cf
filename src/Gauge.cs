using UnityEngine;

/// <summary>
/// A bar gauge (the crepe's baking time).
/// </summary>
public class Gauge : MonoBehaviour
{
	/// <summary>Part of the full bar a smooth Set moves per second.</summary>
	public const float SmoothSpeed = 1.0f;

	private float length;
	private bool fix_sprite;
	private SpriteRenderer bar;
	private Sprite bar_sprite;
	private float value;
	private float target;

	/// <summary>The bar ("bar") is length long when full.</summary>
	public void Init(float length)
	{
		this.length = length;
		bar = transform.Find("bar").GetComponent<SpriteRenderer>();
		bar_sprite = bar.sprite;
	}

	/// <summary>Fills the bar to value (0..1): at once, or moving there when smooth.</summary>
	public void Set(float value, bool smooth)
	{
		target = Mathf.Clamp01(value);
		if (!smooth)
		{
			this.value = target;
		}
		Draw();
	}

	private void Update()
	{
		if (value != target)
		{
			value = Mathf.MoveTowards(value, target, SmoothSpeed * Time.deltaTime);
			Draw();
		}
	}

	/// <summary>The bar's width follows the value; its sprite turns Full when full, unless fixed.</summary>
	private void Draw()
	{
		if (!fix_sprite)
		{
			bar.sprite = value >= 1f ? SpriteCommon.GetGaugeBar(SpriteCommon.GaugeBar.Full) : bar_sprite;
		}
		bar.size = new Vector2(length * value, bar.size.y);
	}

	/// <summary>
	/// Keeps the sprite set by SetSprite instead of the one following the value.
	/// </summary>
	public void SetFixSprite(bool fix)
	{
		fix_sprite = fix;
	}

	public void SetSprite(Sprite sprite)
	{
		bar.sprite = sprite;
		bar.size = new Vector2(length * value, bar.size.y);
	}

	public void FieldCustom(SpriteMaskInteraction interaction)
	{
		foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>())
		{
			sr.maskInteraction = interaction;
		}
	}
}
