/// <summary>
/// Names a character's body parts and its poses as two nested enumerations.
/// </summary>
public class CharacterParts
{
	public enum Parts
	{
		Head,
		Body,
	}

	public enum Pose
	{
		Stay_1,
		Stay_2,
		Stay_3,
		Sleep_1,
	}
}
