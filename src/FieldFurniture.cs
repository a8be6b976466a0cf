using System;

/// <summary>
/// The furniture field: the box, sales and delivery popups.
/// </summary>
public class FieldFurniture : Field
{
	public bool IsBoxShow()
	{
		throw new NotImplementedException();
	}

	public bool IsSalesShow()
	{
		throw new NotImplementedException();
	}

	public bool IsDeliveryShow()
	{
		throw new NotImplementedException();
	}
}
