// Stand-in for the Unity engine: Component (attached to a GameObject) and Behaviour (can be enabled).
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		// lifecycle state, driven by Host
		internal bool awoken, started, enabledState;

		public GameObject gameObject
		{
			get { return go; }
		}

		public Transform transform
		{
			get { return go.transform; }
		}

		public override string name
		{
			get { return go.name; }
			set { go.name = value; }
		}

		/// <summary>Whether this component takes part in OnEnable/Update (Behaviours: their enabled flag).</summary>
		internal virtual bool IsEnabled
		{
			get { return true; }
		}

		public T GetComponent<T>()
		{
			return go.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return go.GetComponents<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return go.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return go.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName, object value = null)
		{
			go.SendMessage(methodName, value);
		}
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
				{
					return;
				}
				_enabled = value;
				Host.Refresh(this);
			}
		}

		internal override bool IsEnabled
		{
			get { return _enabled; }
		}
	}
}
