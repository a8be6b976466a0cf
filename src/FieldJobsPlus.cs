using System;
using System.Collections.Generic;

/// <summary>
/// The hire screen opened from FieldJobs: candidates (the ids not hired yet) to pick from.
/// </summary>
public class FieldJobsPlus : Field
{
	/// <summary>The candidate picked.</summary>
	public CharacterJobsPlus current_dog;
	/// <summary>Workers hired so far; the price of the next one depends on it.</summary>
	public int current_worker_count;

	public void Init(Manager m, List<int> unused, FieldJobs jobs)
	{
		throw new NotImplementedException();
	}

	public void TouchDogs(CharacterJobsPlus dog)
	{
		throw new NotImplementedException();
	}
}
