using System;
using UnityEngine;

/// <summary>
/// The crepe wagon: its plates' crepes, customer spots and trash.
/// </summary>
public class TerritoryWagon : Territory
{
	/// <summary>
	/// The wagon's entrance, in order; Running once open for business.
	/// </summary>
	public enum State
	{
		Appearance,
		Arrival,
		PreOpen,
		Open,
		PostOpen,
		Running,
	}

	public Crepe[] crepes;
	public RectTransform[] customers;
	public Trash trash;
	public State state = State.Running;

	public void SetColor(Data.StoreData.WagonColorParts parts, Color color)
	{
		throw new NotImplementedException();
	}

	public void SetFirstAppearance()
	{
		throw new NotImplementedException();
	}
}
