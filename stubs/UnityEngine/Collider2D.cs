// Stand-in for the Unity engine: 2D colliders as axis-aligned boxes for hit tests (no physics simulation).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		public Vector2 offset;

		/// <summary>The world box: from the transform's position and lossy scale (rotation ignored).</summary>
		public abstract Bounds bounds { get; }

		public bool OverlapPoint(Vector2 point)
		{
			Bounds b = bounds;
			Vector3 lo = b.min, hi = b.max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y;
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);

		public override Bounds bounds
		{
			get
			{
				Vector3 p = transform.position;
				Vector3 s = transform.lossyScale;
				Vector3 center = new Vector3(p.x + offset.x * s.x, p.y + offset.y * s.y, p.z);
				return new Bounds(center, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0f));
			}
		}
	}

	public static class Physics2D
	{
		/// <summary>Every layer but "Ignore Raycast".</summary>
		public const int DefaultRaycastLayers = ~(1 << 2);

		/// <summary>Enabled colliders on live active objects in the layer mask that hold the point, by increasing z.</summary>
		public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
		{
			List<Collider2D> hits = new List<Collider2D>();
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
			{
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.OverlapPoint(point))
				{
					hits.Add(c);
				}
			}
			// OrderBy is stable: equal z keeps the registry order
			return hits.OrderBy(c => c.transform.position.z).ToArray();
		}
	}
}
