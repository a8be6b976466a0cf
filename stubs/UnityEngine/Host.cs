// Stand-in for the Unity engine: the player loop and the object registry (stand-in only; the host program and tests call it).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The player loop. The host calls Step(dt) once a frame; messages (Awake, OnEnable, Start, Update,
	/// LateUpdate, OnDisable, OnDestroy, ...) are found by name on each component's runtime type.
	/// As in Unity, an exception thrown by a message, a coroutine step or SendMessage is logged with its
	/// stack to stderr, and the frame goes on with the next component.
	/// </summary>
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> pending_destroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static string pending_scene;
		static bool in_frame;
		internal static int suspend;  // >0 while Instantiate builds a clone: no messages yet

		/// <summary>The exceptions logged since the last Reset.</summary>
		public static readonly List<Exception> exceptions = new List<Exception>();

		/// <summary>True until Application.Quit.</summary>
		public static bool running { get; private set; } = true;

		/// <summary>Runs one frame: Start, Update, coroutines, LateUpdate, destroys, scene load, input reset.</summary>
		public static void Step(float dt)
		{
			in_frame = true;
			try
			{
				Time.Advance(dt);
				List<Component> list = LiveComponents();
				foreach (Component c in list)
				{
					if (c.enabledState && !c.started && !c.destroyed)
					{
						c.started = true;
						Send(c, "Start");
					}
				}
				foreach (Component c in list)
				{
					if (c.enabledState && c.started && !c.destroyed)
					{
						Send(c, "Update");
					}
				}
				RunCoroutines();
				foreach (Component c in list)
				{
					if (c.enabledState && c.started && !c.destroyed)
					{
						Send(c, "LateUpdate");
					}
				}
				ProcessDestroys();
				if (pending_scene != null)
				{
					string s = pending_scene;
					pending_scene = null;
					DoLoadScene(s);
				}
			}
			finally
			{
				in_frame = false;
			}
			Input.EndFrame();
		}

		/// <summary>Sends OnApplicationPause(paused) to every live component on an active object.</summary>
		public static void SendApplicationPause(bool paused)
		{
			Broadcast("OnApplicationPause", new object[] { paused });
		}

		/// <summary>Sends OnApplicationQuit to every live component on an active object.</summary>
		public static void SendApplicationQuit()
		{
			Broadcast("OnApplicationQuit", null);
		}

		/// <summary>Application.Quit: sends OnApplicationQuit and ends the loop (running = false).</summary>
		public static void Quit()
		{
			SendApplicationQuit();
			running = false;
		}

		/// <summary>Registers the builder of a scene (it makes the scene's GameObjects).</summary>
		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		/// <summary>Loads a scene: at the end of the frame when called inside one, else now.</summary>
		public static void LoadScene(string name)
		{
			if (in_frame)
			{
				pending_scene = name;
			}
			else
			{
				DoLoadScene(name);
			}
		}

		/// <summary>For tests: destroys every object (persistent and assets too), forgets coroutines, resets Time.</summary>
		public static void Reset()
		{
			foreach (GameObject g in objects.ToArray())
			{
				if (!g.destroyed && g.transform.parent == null)
				{
					DestroyNow(g);
				}
			}
			objects.Clear();
			coroutines.Clear();
			pending_destroys.Clear();
			pending_scene = null;
			running = true;
			in_frame = false;
			suspend = 0;
			Resources.Clear();
			Time.Reset();
			exceptions.Clear();
		}

		static void DoLoadScene(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded: not registered.");
				return;
			}
			foreach (GameObject g in objects.ToArray())
			{
				if (!g.destroyed && g.transform.parent == null && !g.persistent && !g.asset)
				{
					DestroyNow(g);
				}
			}
			build();
		}

		internal static void Register(GameObject g)
		{
			objects.Add(g);
		}

		static List<Component> LiveComponents()
		{
			List<Component> list = new List<Component>();
			foreach (GameObject g in objects.ToArray())
			{
				if (g.IsLive && g.activeInHierarchy)
				{
					list.AddRange(g.components);
				}
			}
			return list;
		}

		static void Broadcast(string message, object[] args)
		{
			foreach (Component c in LiveComponents())
			{
				if (c.awoken && !c.destroyed)
				{
					MethodInfo m = FindMethod(c.GetType(), message, args == null ? 0 : args.Length);
					if (m != null)
					{
						Call(c, m, args);
					}
				}
			}
		}

		// ---- lifecycle ----

		/// <summary>Brings a component's state in line with its object: Awake once live and active, then OnEnable/OnDisable.</summary>
		internal static void Refresh(Component c)
		{
			if (suspend > 0 || c.destroyed || !c.go.IsLive)
			{
				return;
			}
			bool active = c.go.activeInHierarchy;
			if (active && !c.awoken)
			{
				c.awoken = true;
				Send(c, "Awake");
				if (c.destroyed)
				{
					return;
				}
			}
			bool want = c.awoken && active && c.IsEnabled;
			if (want != c.enabledState)
			{
				c.enabledState = want;
				Send(c, want ? "OnEnable" : "OnDisable");
			}
			if (!active && c is MonoBehaviour)
			{
				StopCoroutines((MonoBehaviour)c, co => true);
			}
		}

		internal static void RefreshTree(GameObject g)
		{
			if (suspend > 0)
			{
				return;
			}
			foreach (Component c in g.components.ToArray())
			{
				Refresh(c);
			}
			foreach (Transform t in g.transform.children.ToArray())
			{
				RefreshTree(t.gameObject);
			}
		}

		static void Send(Component c, string message)
		{
			MethodInfo m = FindMethod(c.GetType(), message, 0);
			if (m == null)
			{
				return;
			}
			IEnumerator e = Call(c, m, null) as IEnumerator;
			if (e != null && c is MonoBehaviour)
			{
				StartCoroutine((MonoBehaviour)c, e);
			}
		}

		/// <summary>The instance method by name on the type or a base (private too); argc -1 = no parameter or one.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int argc)
		{
			string key = type.AssemblyQualifiedName + "|" + name + "|" + argc;
			MethodInfo found;
			if (methods.TryGetValue(key, out found))
			{
				return found;
			}
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int n = m.GetParameters().Length;
					if (m.Name == name && !m.IsGenericMethodDefinition && (argc < 0 ? n <= 1 : n == argc))
					{
						found = m;
						break;
					}
				}
			}
			methods[key] = found;
			return found;
		}

		/// <summary>Invokes by reflection; the game code's own exception is logged (null is returned).</summary>
		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
				return null;
			}
		}

		static void LogException(Exception e)
		{
			exceptions.Add(e);
			Console.Error.WriteLine(e);
		}

		// ---- destroy ----

		internal static void ScheduleDestroy(Object obj, float t)
		{
			pending_destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		static void ProcessDestroys()
		{
			while (true)
			{
				int i = pending_destroys.FindIndex(p => p.Value <= Time.time);
				if (i < 0)
				{
					return;
				}
				Object o = pending_destroys[i].Key;
				pending_destroys.RemoveAt(i);
				DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed)
			{
				return;
			}
			GameObject g = o as GameObject;
			Component c = o as Component;
			if (g != null)
			{
				foreach (Transform child in g.transform.children.ToArray())
				{
					DestroyNow(child.gameObject);
				}
				foreach (Component k in g.components.ToArray())
				{
					if (!(k is Transform))
					{
						DestroyComponent(k);
					}
				}
				if (g.transform.parent != null)
				{
					g.transform.parent.children.Remove(g.transform);
				}
				g.transform.destroyed = true;
				g.destroyed = true;
				objects.Remove(g);
			}
			else if (c != null)
			{
				if (c is Transform)
				{
					Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
					return;
				}
				DestroyComponent(c);
			}
			else
			{
				o.destroyed = true;
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed)
			{
				return;
			}
			if (c.enabledState)
			{
				c.enabledState = false;
				Send(c, "OnDisable");
			}
			if (c.awoken)
			{
				Send(c, "OnDestroy");
			}
			c.destroyed = true;
			c.go.components.Remove(c);
			if (c is MonoBehaviour)
			{
				StopCoroutines((MonoBehaviour)c, co => true);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (owner.destroyed || !owner.go.IsLive || !owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.go.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.owner = owner;
			co.routine = routine;
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in coroutines)
			{
				if (co.owner == (object)owner && match(co))
				{
					co.done = true;
				}
			}
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || co.waitFrame >= Time.frameCount)
				{
					continue;
				}
				if (co.waitFor is WaitForSeconds && Time.time < co.waitUntil)
				{
					continue;
				}
				if (co.waitFor is Coroutine && !((Coroutine)co.waitFor).done)
				{
					continue;
				}
				Advance(co);
			}
			coroutines.RemoveAll(co => co.done);
		}

		/// <summary>Runs the routine to its next yield and records what it waits for.</summary>
		static void Advance(Coroutine co)
		{
			if (co.done)
			{
				return;
			}
			if (co.owner.destroyed)
			{
				co.done = true;
				return;
			}
			bool more = false;
			try
			{
				more = co.routine.MoveNext();
			}
			catch (Exception e)
			{
				LogException(e);
			}
			finally
			{
				if (!more)
				{
					co.done = true;
				}
			}
			if (!more)
			{
				// whoever waits for this coroutine goes on now
				foreach (Coroutine w in coroutines.ToArray())
				{
					if (w.waitFor == co && !w.done)
					{
						Advance(w);
					}
				}
				return;
			}
			object y = co.routine.Current;
			co.waitFrame = Time.frameCount;
			co.waitFor = y;
			if (y is WaitForSeconds)
			{
				co.waitUntil = Time.time + ((WaitForSeconds)y).seconds;
			}
			else if (y is IEnumerator)
			{
				co.waitFor = StartCoroutine(co.owner, (IEnumerator)y);
			}
		}
	}
}
