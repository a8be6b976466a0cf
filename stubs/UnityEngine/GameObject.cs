// Stand-in for the Unity engine: GameObject (active state, layer, components, Find, SendMessage).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool asset;       // a Resources asset (prefab stand-in): never live
		internal bool persistent;  // DontDestroyOnLoad
		bool _activeSelf = true;
		Transform _transform;

		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		/// <summary>Every transform is a RectTransform, so GetComponent&lt;RectTransform&gt;() always works.</summary>
		public GameObject(string name)
		{
			this.name = name;
			_transform = new RectTransform();
			_transform.go = this;
			components.Add(_transform);
			Host.Register(this);
		}

		public Transform transform
		{
			get { return _transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		public bool activeInHierarchy
		{
			get { return _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>Live: in the scene (not a Resources asset, not destroyed).</summary>
		internal bool IsLive
		{
			get { return !destroyed && !_transform.root.gameObject.asset; }
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value)
			{
				return;
			}
			_activeSelf = value;
			Host.RefreshTree(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>Adds a component; Awake/OnEnable run now when the object is live and active.</summary>
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				return _transform;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			Host.Refresh(c);
			return c;
		}

		/// <summary>The first component assignable to T; when none and T is a concrete component type, adds one.</summary>
		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface)
			{
				return AddComponent(type);
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
			{
				if (c is T)
				{
					list.Add((T)(object)c);
				}
			}
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		/// <summary>Components of this object and its descendants, depth first; inactive objects only when asked.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject g, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !g.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in g.components)
			{
				if (c is T)
				{
					list.Add((T)(object)c);
				}
			}
			foreach (Transform child in g._transform.children)
			{
				Collect(child.gameObject, includeInactive, list);
			}
		}

		/// <summary>The first live, active object with this name.</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject g in Host.objects)
			{
				if (g.name == name && g.IsLive && g.activeInHierarchy)
				{
					return g;
				}
			}
			return null;
		}

		/// <summary>Calls the method by name (private and inherited too) on every component of this object.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				MethodInfo m = Host.FindMethod(c.GetType(), methodName, -1);
				if (m == null)
				{
					continue;
				}
				received = true;
				Host.Call(c, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
			}
			if (!received)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}
	}
}
