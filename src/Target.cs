/// <summary>
/// Where a character is heading and why.
/// </summary>
public class Target
{
	public enum Purpose
	{
		None,

		Wagon,
		Cooking,
		Plate_1,
		Plate_2,
		Plate_3,
		Trash,

		CustomerEnter,
		CrepeBuy_1,
		CrepeBuy_2,
		CrepeBuy_3,

		Flyers,
		// Same order as the harvest foods and ParttimeManager's GO_FARM_/FARM_ states.
		HarvestStrawberry,
		HarvestBanana,
		HarvestGrape,
		HarvestFish,
		HarvestMushroom,

		Lunch,
		Sleep,
		Shower,
		Villa,
		CateringArrive,

		AnonymousEnter,
		AnonymousExit,
	}

	public Purpose purpose = Purpose.None;
	public RouteNode node;

	public static bool IsHarvest(Purpose purpose)
	{
		return purpose >= Purpose.HarvestStrawberry && purpose <= Purpose.HarvestMushroom;
	}

	public void Clear()
	{
		purpose = Purpose.None;
		node = null;
	}
}
