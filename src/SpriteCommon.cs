/*
 * Caches the sprites under "Sprite/Common/", keyed by their path below that folder, so each path
 * is loaded from Resources only once until Init clears the cache. Each getter builds its path from
 * enum names and numbers. A path that fails to load is cached as null and is not tried again
 * before Init.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sprites shared by the game (foods, crepes, icons, gauge bars, mission texts), loaded from
/// Resources once per name.
/// </summary>
public static class SpriteCommon
{
	public enum GaugeBar
	{
		Full,
	}

	private static Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

	public static void Init()
	{
		sprites.Clear();
	}

	private static Sprite Load(string path)
	{
		Sprite sprite;
		// TryGetValue finds a cached null too, so a missing sprite keeps returning null without
		// another load.
		if (!sprites.TryGetValue(path, out sprite))
		{
			sprite = Resources.Load<Sprite>("Sprite/Common/" + path);
			sprites[path] = sprite;
		}
		return sprite;
	}

	public static Sprite GetFood(Data.eFoodType type)
	{
		return Load("Food/" + type);
	}

	public static Sprite GetFoodUI(Data.eFoodType type)
	{
		return Load("FoodUI/" + type);
	}

	public static Sprite GetCrepe(Data.eFoodType type, Crepe.Mode mode)
	{
		// The folder is picked by mode first, then the file by food type.
		return Load("Crepe/" + mode + "/" + type);
	}

	public static Sprite GetCrepeBurnt(Crepe.Mode mode)
	{
		return Load("Crepe/" + mode + "/Burnt");
	}

	public static Sprite GetGaugeBar(GaugeBar bar)
	{
		return Load("GaugeBar/" + bar);
	}

	public static Sprite GetAreaIcon(Data.AreaData.eArea area)
	{
		return Load("AreaIcon/" + area);
	}

	public static Sprite GetUIWagon(Data.AreaData.eArea area)
	{
		return Load("UIWagon/" + area);
	}

	public static Sprite GetDevelepmentIcon()
	{
		return Load("DevelepmentIcon");
	}

	public static Sprite GetLockIcon()
	{
		return Load("LockIcon");
	}

	/// <summary>
	/// onoff 0 is the empty mark, 1 the checked one.
	/// </summary>
	public static Sprite GetMissionCheckMark(int onoff)
	{
		return Load("Mission/CheckMark/" + onoff);
	}

	public static Sprite GetMissionItemBg(bool selected)
	{
		// For example, selected true loads "Sprite/Common/Mission/ItemBg/1".
		return Load("Mission/ItemBg/" + (selected ? 1 : 0));
	}

	/// <summary>
	/// Texts are sprites per language.
	/// </summary>
	public static Sprite GetMissionCategoryText(Data.eLang lang, Data.MissionData.CategoryType category)
	{
		return Load("Mission/" + lang + "/" + category);
	}

	public static Sprite GetMissionItemText(Data.eLang lang, Data.MissionData.CategoryType category, int item_id)
	{
		// This is the category text's path with "/item_id" added, so item texts sit in a folder
		// named after their category.
		return Load("Mission/" + lang + "/" + category + "/" + item_id);
	}
}
