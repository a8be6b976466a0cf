// Stand-in for the Unity engine: an orthographic camera looking down +z; screen conversions on Screen.width/height.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		/// <summary>Half the view height in world units: 5.68 shows 11.36 units on 1136 px (100 px a unit).</summary>
		public float orthographicSize = 5.68f;

		/// <summary>The first enabled camera on a live active object, else one made now: "Main Camera" at (0, 0, -10).</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
				{
					if (c.enabled)
					{
						return c;
					}
				}
				Camera made = new GameObject("Main Camera").AddComponent<Camera>();
				made.transform.position = new Vector3(0f, 0f, -10f);
				return made;
			}
		}

		float PixelsPerUnit
		{
			get { return Screen.height / (2f * orthographicSize); }
		}

		/// <summary>World to screen pixels (origin bottom left); z is the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float ppu = PixelsPerUnit;
			return new Vector3((position.x - c.x) * ppu + Screen.width / 2f, (position.y - c.y) * ppu + Screen.height / 2f, position.z - c.z);
		}

		/// <summary>Screen pixels to the world point on the z = 0 plane.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float ppu = PixelsPerUnit;
			return new Vector3(c.x + (position.x - Screen.width / 2f) / ppu, c.y + (position.y - Screen.height / 2f) / ppu, 0f);
		}
	}
}
