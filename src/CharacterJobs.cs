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
	/// Dropped in drop: the field takes it in (FieldJobs.Add). Sent back to its previous area, it
	/// is taken in there again, so the area's roster keeps it.
	/// </summary>
	public void Dropped(Territory drop)
	{
		field.Add(drop, this);
		if (territory != drop)
		{
			SetArea();
			field.Add(territory, this);
		}
	}

	/// <summary>
	/// It stands in the area of its territory's id: a newcomer walks in through AreaAdd_n, which
	/// has the id of its area Area_n (listed before it in the prefab's territories; the sort by id
	/// keeps that order for so few).
	/// </summary>
	public void SetArea()
	{
		SetTerritory(field.territories.Find(a => a.id == territory.id));
	}

	/// <summary>
	/// A free point inside the worker's territory (its bottom centre when none is found).
	/// </summary>
	public Vector2 GetSafetyPoint(int retry)
	{
		Utils.Corner corner = territory.OutlineTerritory();
		Vector2 result = new Vector2((corner.left + corner.right) / 2f, corner.bottom);
		GetSafetyPoint(corner, retry, ref result);
		return result;
	}
}
