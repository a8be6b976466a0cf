using System;

public class Clothes
{
	/// <summary>
	/// Clothes ids worn on each part; -1 is none.
	/// </summary>
	[Serializable]
	public class Set
	{
		public int head = -1;
		public int tops = -1;
		public int bottoms = -1;
	}
}
