using System;
using UnityEngine;

public class TerritoryVillaHouse : Territory
{
	public void SetColor(Data.VillaData.ColorParts parts, Color color)
	{
		throw new NotImplementedException();
	}
}
