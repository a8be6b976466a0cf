/// <summary>
/// Names of types as used for scene object names (e.g. "Bed_0", "Dog_3").
/// </summary>
public static class Converter
{
	public static string CharacterStr(Character.Type type)
	{
		return type.ToString();
	}

	public static string FurnitureStr(Furniture.Type type)
	{
		return type.ToString();
	}
}
