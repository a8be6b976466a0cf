using UnityEngine;

/// <summary>
/// A point of a route (e.g. "WorkerPoint_1"). One character at a time may hold it.
/// </summary>
public class RouteNode : MonoBehaviour
{
	private Character user;

	/// <summary>
	/// True when a character other than <paramref name="except"/> holds the node (null: anyone).
	/// </summary>
	public bool IsOccupied(Character except)
	{
		return user != null && user != except;
	}

	public void Use(Character character)
	{
		user = character;
	}

	public void Release(Character character)
	{
		if (user == character)
		{
			user = null;
		}
	}
}
