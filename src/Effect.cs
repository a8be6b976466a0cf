using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A one-shot effect; Coin flies coins from a point to the coin UI.
/// </summary>
public class Effect : MonoBehaviour
{
	/// <summary>Seconds the coins take to fly to the coin UI.</summary>
	public const float CoinFlightTime = 0.8f;

	private List<UnityAction> finish_callbacks = new List<UnityAction>();

	/// <summary>
	/// The coins and experience won, shown at pos (in the scene Manager's space) in color, fly to
	/// the coin UI target; the finish callbacks run when they arrive.
	/// </summary>
	public static Effect Coin(int coin, int experience, Vector2 pos, UICoin target, Color color)
	{
		GameObject obj = Utils.Load("Prefab/Effect/Coin", Manager.GetSceneManager().transform);
		Utils.SetPosition(obj.transform, pos);
		obj.transform.Find("coin").GetComponent<CustomText>().SetText(coin.ToString());
		obj.transform.Find("experience").GetComponent<CustomText>().SetText(experience.ToString());
		foreach (SpriteRenderer sr in obj.GetComponentsInChildren<SpriteRenderer>())
		{
			sr.color = color;
		}
		Effect effect = obj.GetComponent<Effect>();
		effect.StartCoroutine(effect.Fly(target.transform));
		return effect;
	}

	private IEnumerator Fly(Transform target)
	{
		Vector3 from = transform.position;
		for (float t = 0f; t < CoinFlightTime; t += Time.deltaTime)
		{
			transform.position = Vector3.Lerp(from, target.position, t / CoinFlightTime);
			yield return null;
		}
		foreach (UnityAction callback in finish_callbacks)
		{
			callback();
		}
		Destroy(gameObject);
	}

	public void SetLayer(int layer)
	{
		gameObject.layer = layer;
		foreach (Transform child in GetComponentsInChildren<Transform>())
		{
			child.gameObject.layer = layer;
		}
	}

	public void SetOrderInLayer(int order)
	{
		Utils.SetOrderInLayer(gameObject, order);
	}

	/// <summary>
	/// Called once when the effect ends.
	/// </summary>
	public void AddFinishCallback(UnityAction callback)
	{
		finish_callbacks.Add(callback);
	}
}
