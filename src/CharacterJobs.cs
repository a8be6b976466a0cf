using System;
using UnityEngine;

/// <summary>
/// A worker on the staff-planning field (FieldJobs), dragged between areas.
/// </summary>
public class CharacterJobs : Character
{
	/// <summary>The area the worker was in before it was carried.</summary>
	public Territory prev_territory;

	FieldJobs field;

	public static CharacterJobs CreateJobs(FieldJobs _field, Character.Type type, int id)
	{
		GameObject obj = Instantiate(PrefabData.GetCharacter(), _field.transform, false);
		CharacterJobs c = obj.AddComponent<CharacterJobs>();
		c.data = _field.data;
		c.name = Converter.CharacterStr(type) + "_" + id;
		c.usage = Entity.Usage.Character;
		c.Init(_field, type, id, -1, -1, -1, false);
		c.field = _field;
		return c;
	}

	/// <summary>
	/// A free point inside the worker's territory.
	/// </summary>
	public Vector2 GetSafetyPoint(int retry)
	{
		throw new NotImplementedException();
	}
}
