using UnityEngine;

/// <summary>
/// The furniture field: the box, sales and delivery popups.
/// </summary>
public class FieldFurniture : Field
{
	/// <summary>The open popups; null while closed.</summary>
	private GameObject box, sales, delivery;

	public bool IsBoxShow()
	{
		return box != null;
	}

	public bool IsSalesShow()
	{
		return sales != null;
	}

	public bool IsDeliveryShow()
	{
		return delivery != null;
	}
}
