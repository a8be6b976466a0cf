using UnityEngine;

/// <summary>
/// The main dog's icon flying to the mission button: the icon prefab placed at the button's pos
/// under parent plays its clip over time seconds (backwards when rewind: out of the button) and
/// is removed at the end.
/// </summary>
public class AvatarMissionIcon
{
	private const string Anim = "AvatarMissionIcon";

	public AvatarMissionIcon(Transform parent, Vector2 pos, float time, bool rewind)
	{
		GameObject obj = Utils.Load("Prefab/UI/AvatarMissionIcon", parent);
		Utils.SetPosition(obj.transform, pos);
		Animation anim = obj.GetComponent<Animation>();
		float speed = anim[Anim].length / time;
		Utils.Play(anim, Anim, rewind ? -speed : speed, rewind ? 1 : 0);
		Object.Destroy(obj, time);
	}
}
