// Stand-in for the Unity engine: Transform (hierarchy, translation and scale; no rotation) and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 _localPosition;
		Vector3 _localScale = new Vector3(1f, 1f, 1f);

		public Vector3 localPosition
		{
			get { return _localPosition; }
			set { _localPosition = value; }
		}

		public Vector3 localScale
		{
			get { return _localScale; }
			set { _localScale = value; }
		}

		internal Transform()
		{
		}

		public Transform parent
		{
			get { return _parent; }
		}

		public Transform root
		{
			get { return _parent == null ? this : _parent.root; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public IEnumerator GetEnumerator()
		{
			// The enumerator walks a snapshot of the children, whereas Unity's enumerator reads
			// the live child list by index.
			return children.ToArray().GetEnumerator();
		}

		/// <summary>Moves under parent; worldPositionStays keeps the world position and scale.</summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, _parent))
			{
				return;
			}
			Vector3 pos = position;
			Vector3 scale = lossyScale;
			if (_parent != null)
			{
				_parent.children.Remove(this);
			}
			_parent = parent;
			if (parent != null)
			{
				parent.children.Add(this);
			}
			if (worldPositionStays)
			{
				position = pos;
				Vector3 ps = parent == null ? new Vector3(1f, 1f, 1f) : parent.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Host.RefreshTree(go);
		}

		static float Div(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = _parent == null ? new Vector3(1f, 1f, 1f) : _parent.lossyScale;
				return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
			}
		}

		/// <summary>Local point to world (scale then translate, up the chain).</summary>
		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = new Vector3(localPosition.x + p.x * localScale.x, localPosition.y + p.y * localScale.y, localPosition.z + p.z * localScale.z);
			return _parent == null ? q : _parent.TransformPoint(q);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = _parent == null ? p : _parent.InverseTransformPoint(p);
			return new Vector3(Div(q.x - localPosition.x, localScale.x), Div(q.y - localPosition.y, localScale.y), Div(q.z - localPosition.z, localScale.z));
		}

		/// <summary>Directions ignore position and scale; with no rotation they are unchanged.</summary>
		public Vector3 InverseTransformDirection(Vector3 d)
		{
			return d;
		}

		/// <summary>The child at the path ("A/B"); any missing part of the path is created as an empty child.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0)
				{
					continue;
				}
				Transform next = null;
				foreach (Transform c in t.children)
				{
					if (c.go.name == part)
					{
						next = c;
						break;
					}
				}
				// Where Unity's Find returns null, this stub creates the missing child on its
				// parent's layer, so Find never returns null.
				if (next == null)
				{
					GameObject g = new GameObject(part);
					g.layer = t.go.layer;
					g.transform.SetParent(t, false);
					next = g.transform;
				}
				t = next;
			}
			return t;
		}
	}

	public sealed class RectTransform : Transform
	{
		Vector2 _pivot = new Vector2(0.5f, 0.5f);
		Vector2 _sizeDelta = new Vector2(100f, 100f);

		/// <summary>
		/// Read-only in this stub; Unity also lets the pivot be set.
		/// </summary>
		public Vector2 pivot
		{
			get { return _pivot; }
		}

		public Vector2 sizeDelta
		{
			get { return _sizeDelta; }
			set { _sizeDelta = value; }
		}

		internal RectTransform()
		{
		}

		/// <summary>The rectangle in local space: position -pivot*size, the size.</summary>
		public Rect rect
		{
			get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
		}
	}
}
