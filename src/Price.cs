using System;

/// <summary>
/// The price tables.
/// </summary>
public static class Price
{
	/// <summary>Coins a crepe sells for, by (int)Data.eFoodType.</summary>
	private static int[] crepe;
	/// <summary>Coins to hire a part-timer, by the number of workers already hired.</summary>
	private static int[] add_parttimer;

	public static void Init()
	{
		crepe = new int[] { 10, 15, 20, 30, 40 };
		add_parttimer = new int[] { 100, 200, 400, 700, 1000, 1500, 2000, 3000, 4000, 5000 };
	}

	public static int BuyCrepe(Data.eFoodType food)
	{
		return crepe[(int)food];
	}

	public static int BuyAddParttimer(int worker_count)
	{
		return add_parttimer[Math.Min(worker_count, add_parttimer.Length - 1)];
	}
}
