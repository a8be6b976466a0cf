// Stand-in for the Unity engine: the base of every engine object, with Unity's null rule, Instantiate and Destroy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string _name = "";
		internal bool destroyed;

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>Unity's null rule: a destroyed object compares equal to null.</summary>
		internal static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
			{
				return an && bn;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			if (other == null)
			{
				return IsNull(this);
			}
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		internal Object ShallowCopy()
		{
			Object o = (Object)MemberwiseClone();
			o.destroyed = false;
			return o;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original, null, false);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Cloner.Clone(original, parent, worldPositionStays);
		}

		/// <summary>Destroys the object at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
			{
				return;
			}
			GameObject go = obj is Component ? ((Component)obj).gameObject : obj as GameObject;
			if (go != null && go.transform.root.gameObject.asset)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			Host.ScheduleDestroy(obj, t);
		}

		/// <summary>Components of type T on live, active objects.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (GameObject g in Host.objects.ToArray())
			{
				if (g.IsLive && g.activeInHierarchy)
				{
					foreach (Component c in g.components)
					{
						if (c is T)
						{
							list.Add((T)(Object)c);
						}
					}
				}
			}
			return list.ToArray();
		}

		/// <summary>Keeps the object's root alive across scene loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (target is Component)
			{
				go = ((Component)target).gameObject;
			}
			if (!IsNull(go))
			{
				go.transform.root.gameObject.persistent = true;
			}
		}
	}
}
