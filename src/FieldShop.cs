using UnityEngine;

/// <summary>
/// The shop: the sales popup and the express delivery video popup.
/// </summary>
public class FieldShop : Field
{
	public class Sales : MonoBehaviour
	{
		public GameObject cancel;
	}

	public class ExpressVideo : MonoBehaviour
	{
		public GameObject close;
	}

	/// <summary>The open popups; null while closed.</summary>
	public Sales sales;
	public ExpressVideo express_video;
}
