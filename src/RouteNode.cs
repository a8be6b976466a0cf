using UnityEngine;

/// <summary>
/// A point of a route (e.g. "WorkerPoint_1"). One character at a time may hold it.
/// </summary>
public class RouteNode : MonoBehaviour
{
	public Target.Purpose purpose;
	/// <summary>Which of several nodes of the same purpose this is; None for any.</summary>
	public Route.SpecificID specific_id = Route.SpecificID.None;
	private Character user;

	/// <summary>
	/// The node named name under parent (made there at local pos when missing).
	/// </summary>
	public static RouteNode Create(Transform parent, string name, Target.Purpose purpose, Route.SpecificID specific_id, Vector2 pos)
	{
		Transform tra = parent.Find(name);
		RouteNode[] found = tra.GetComponents<RouteNode>();
		if (found.Length > 0)
		{
			return found[0];
		}
		Utils.SetPosition(tra, pos);
		RouteNode node = tra.gameObject.AddComponent<RouteNode>();
		node.purpose = purpose;
		node.specific_id = specific_id;
		return node;
	}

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
