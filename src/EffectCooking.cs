using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The crepe handed from a worker to a customer in the cooking field.
/// </summary>
public class EffectCooking : MonoBehaviour
{
	/// <summary>Seconds the crepe takes from the worker to the customer.</summary>
	public const float FlightTime = 0.5f;

	/// <summary>
	/// The worker's crepe flies from from to to (world positions); finished runs when it lands.
	/// The worker stays at its plate meanwhile (its purpose is that plate's, so the field does not
	/// send it there again).
	/// </summary>
	public void Init(Vector2 from, Vector2 to, FieldCooking.WorkerInfo worker, UnityAction finished)
	{
		transform.Find("crepe").GetComponent<SpriteRenderer>().sprite = SpriteCommon.GetCrepe(worker.crepe_food, Crepe.Mode.Cooking);
		worker.dog.SetPurposePos(worker.dog.node.purpose);
		StartCoroutine(Fly(from, to, finished));
	}

	private IEnumerator Fly(Vector2 from, Vector2 to, UnityAction finished)
	{
		float z = transform.position.z;
		for (float t = 0f; t < FlightTime; t += Time.deltaTime)
		{
			Vector2 pos = Vector2.Lerp(from, to, t / FlightTime);
			transform.position = new Vector3(pos.x, pos.y, z);
			yield return null;
		}
		transform.position = new Vector3(to.x, to.y, z);
		finished();
		Destroy(gameObject);
	}
}
