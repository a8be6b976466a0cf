using System;

/// <summary>
/// The screen opened from FieldJobs to change the lead dog.
/// </summary>
public class FieldMainChange : Field
{
	public void Init(Manager m, FieldJobs jobs)
	{
		throw new NotImplementedException();
	}
}
