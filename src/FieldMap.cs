using System;
using UnityEngine;

/// <summary>
/// The area map: moving the wagon to another area, and the development info of areas not open yet.
/// </summary>
public class FieldMap : Field
{
	/// <summary>The prompt asking to move to (or buy) the next area.</summary>
	public class AreaPrompt
	{
		public GameObject price_obj;
	}

	/// <summary>The popup about an area still in development.</summary>
	public class DevelopmentInfo
	{
		public void Remove()
		{
			throw new NotImplementedException();
		}
	}

	public AreaPrompt area_prompt;
	public DevelopmentInfo development_info;

	public void CancelNextArea()
	{
		throw new NotImplementedException();
	}
}
