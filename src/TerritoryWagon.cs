using System.Collections;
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

	/// <summary>
	/// Sets the wagon up and its plates' crepes (plate i shows crepes[i]).
	/// </summary>
	public override void Init(Manager m)
	{
		base.Init(m);
		if (crepes != null)
		{
			for (int i = 0; i < crepes.Length; i++)
			{
				crepes[i].Init(m, i);
			}
		}
	}

	/// <summary>
	/// Colours the wagon's sprite of this part ("Bg/Color_n").
	/// </summary>
	public void SetColor(Data.StoreData.WagonColorParts parts, Color color)
	{
		transform.Find("Bg/Color_" + (int)parts).GetComponent<SpriteRenderer>().color = color;
	}

	/// <summary>
	/// Plays the wagon's entrance, one clip per state, up to Running. The Wagon itself then shows
	/// the furniture and dogs Manager hid and gives touch back.
	/// </summary>
	public void SetFirstAppearance()
	{
		StartCoroutine(Appearance());
	}

	private IEnumerator Appearance()
	{
		Animation anim = GetComponent<Animation>();
		for (State s = State.Appearance; s < State.Running; ++s)
		{
			state = s;
			Utils.Play(anim, s.ToString());
			while (anim.IsPlaying(s.ToString()))
			{
				yield return null;
			}
		}
		state = State.Running;
		if (type == Type.Wagon)
		{
			m.data.store_data[(int)m.area].first_appearance = 0;
			// The game's opening is its first wagon entrance: once it has ended the back key
			// closes layers instead of quitting (Manager._backKey).
			m.data.opening = 1;
			m.SetVisibilityFurniture(true);
			m.tm.SetMode(TouchManager.MainMode);
		}
	}
}
