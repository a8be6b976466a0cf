using System;
using UnityEngine;

/// <summary>
/// A bar gauge (the crepe's baking time).
/// </summary>
public class Gauge : MonoBehaviour
{
	private float length;
	private bool fix_sprite;

	public void Init(float length)
	{
		this.length = length;
	}

	public void Set(float value, bool smooth)
	{
		throw new NotImplementedException();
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
		throw new NotImplementedException();
	}

	public void FieldCustom(SpriteMaskInteraction interaction)
	{
		foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>())
		{
			sr.maskInteraction = interaction;
		}
	}
}
