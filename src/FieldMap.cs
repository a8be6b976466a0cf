using UnityEngine;

/// <summary>
/// The area map: moving the wagon to another area, and the development info of areas not open yet.
/// </summary>
public class FieldMap : Field
{
	/// <summary>The prompt asking to move to (or buy) the next area.</summary>
	public class AreaPrompt : MonoBehaviour
	{
		public GameObject price_obj;
	}

	/// <summary>The popup about an area still in development.</summary>
	public class DevelopmentInfo : MonoBehaviour
	{
		/// <summary>Closes the popup; its owner drops its reference.</summary>
		public void Remove()
		{
			Destroy(gameObject);
		}
	}

	/// <summary>The open popups; null while closed.</summary>
	public AreaPrompt area_prompt;
	public DevelopmentInfo development_info;

	/// <summary>The player stays in this area: the prompt closes.</summary>
	public void CancelNextArea()
	{
		Destroy(area_prompt.gameObject);
		area_prompt = null;
	}
}
