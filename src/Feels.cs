using System;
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

	public static Feels Create(Manager m, Character owner)
	{
		throw new NotImplementedException();
	}

	public void FieldMask()
	{
		throw new NotImplementedException();
	}

	public void SetSmile()
	{
		throw new NotImplementedException();
	}

	public void SetBitterSmile()
	{
		throw new NotImplementedException();
	}

	public void SetHarvest(Type type)
	{
		throw new NotImplementedException();
	}

	public void SetBalloon(BalloonType type)
	{
		throw new NotImplementedException();
	}

	public void SetPosition(Vector2 pos)
	{
		Utils.SetPosition(transform, pos);
	}
}
