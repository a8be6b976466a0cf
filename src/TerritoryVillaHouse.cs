using UnityEngine;

/// <summary>
/// The villa's house: its colours by part.
/// </summary>
public class TerritoryVillaHouse : Territory
{
	public void SetColor(Data.VillaData.ColorParts parts, Color color)
	{
		transform.Find("Bg/Color_" + (int)parts).GetComponent<SpriteRenderer>().color = color;
	}
}
