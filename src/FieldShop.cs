using UnityEngine;

/// <summary>
/// The shop: the sales popup and the express delivery video popup.
/// </summary>
public class FieldShop : Field
{
	public class Sales
	{
		public GameObject cancel;
	}

	public class ExpressVideo
	{
		public GameObject close;
	}

	public Sales sales;
	public ExpressVideo express_video;
}
