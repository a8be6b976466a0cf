/// <summary>
/// Holds one enumeration of character UI kinds, whose only value is Status.
/// </summary>
public class CharacterUI
{
	public enum UIType
	{
		Status,
	}
}
