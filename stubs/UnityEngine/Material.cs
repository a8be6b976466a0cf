// Stand-in for the Unity engine: a material (a placeholder; nothing is drawn).
namespace UnityEngine
{
	public class Material : Object
	{
	}
}
