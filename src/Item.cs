using UnityEngine;

/// <summary>
/// Something a character holds (Character.AddItem / ReleaseItem).
/// </summary>
public class Item
{
	public enum Type
	{
		CookingBeater,
		Crepe,
		BurntedCrepe,
		Basket,
		Flyers,
		Bouquet,
		Wine,
	}

	public Type type;
	public Data.eFoodType crepe_type = Data.eFoodType.NONE;
	/// <summary>How the holder draws the item against a field's mask.</summary>
	public SpriteMaskInteraction mask = SpriteMaskInteraction.None;

	public Item(Type type)
	{
		this.type = type;
	}

	public void SetCrepeType(Data.eFoodType crepe_type)
	{
		this.crepe_type = crepe_type;
	}

	/// <summary>
	/// Draws the item inside the cooking field's mask.
	/// </summary>
	public void FieldCookingMask()
	{
		mask = SpriteMaskInteraction.VisibleInsideMask;
	}
}
