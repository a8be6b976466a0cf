/// <summary>
/// Route ids. SpecificID picks one of several routes for the same purpose; the area ids equal
/// Data.AreaData.eArea values (FieldJobs casts an area to it).
/// </summary>
public class Route
{
	public enum SpecificID
	{
		None = -1,

		Area_0,
		Area_1,
		Area_2,
		Area_3,
		Area_4,
	}
}
