using System;

/// <summary>
/// The clothes field: the box, sales and delivery popups.
/// </summary>
public class FieldClothes : Field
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
