using System.Collections.Generic;

/// <summary>
/// What a Scroller shows: groups at a y, each holding contents at an x.
/// </summary>
public class ScrollData
{
	public class Contents
	{
		public int id;
		public float x;
	}

	public class Group
	{
		public float y;
		public List<Contents> contents = new List<Contents>();
	}

	public List<Group> groups = new List<Group>();
	/// <summary>Number of contents over all groups.</summary>
	public int contents_total;
}
