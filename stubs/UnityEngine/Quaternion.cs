// Stand-in for the Unity engine: a rotation, kept as its Euler angles only (no rotation maths).
namespace UnityEngine
{
	public struct Quaternion
	{
		public Vector3 eulerAngles;

		public static Quaternion identity { get { return new Quaternion(); } }

		public static Quaternion Euler(float x, float y, float z)
		{
			return new Quaternion { eulerAngles = new Vector3(x, y, z) };
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return new Quaternion { eulerAngles = euler };
		}
	}
}
