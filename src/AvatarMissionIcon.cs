using System;
using UnityEngine;

/// <summary>
/// The main dog's icon flying to the mission button.
/// </summary>
public class AvatarMissionIcon
{
	public AvatarMissionIcon(Transform parent, Vector2 pos, float time, bool rewind)
	{
		throw new NotImplementedException();
	}
}
