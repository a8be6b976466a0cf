// Stand-in for the Unity engine: Resources.Load (prefab stand-ins from Resources/<path>.json, else blank placeholders).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Prefab stand-in format: a JSON object mapping a child path ("" = root, "A/B") to an object mapping a
	/// component type name (global-namespace game type or UnityEngine type) to its field values; the key
	/// "GameObject" takes "active" and "layer". Values: enums by name, numbers, bools, strings, {"x","y","z"}
	/// vectors, {"r","g","b","a"} colours, a path string for a GameObject/Transform/component field, arrays
	/// for arrays and lists, objects for [Serializable] classes.
	/// </summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		/// <summary>The prefab stand-in when Resources/&lt;path&gt;.json exists, else a blank placeholder of the type (a GameObject when untyped); the same object for the same path.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance;
			bool component = typeof(Component).IsAssignableFrom(type);
			bool game_object = type == typeof(GameObject) || component;
			string dir = FindRoot();
			string file = dir == null ? null : Path.Combine(dir, path + ".json");
			bool prefab = game_object && file != null && File.Exists(file);
			string key = path + "|" + (game_object ? "GameObject" : type.FullName);
			Object asset;
			if (!loaded.TryGetValue(key, out asset) || asset == null)
			{
				string name = path.Substring(path.LastIndexOf('/') + 1);
				if (prefab)
				{
					asset = BuildPrefab(file, name);
				}
				else if (game_object)
				{
					GameObject g = new GameObject(name);
					g.asset = true;
					asset = g;
				}
				else
				{
					if (type.IsAbstract)
					{
						return null;
					}
					asset = (Object)Activator.CreateInstance(type, true);
					asset.name = name;
				}
				loaded[key] = asset;
			}
			if (component)
			{
				return ((GameObject)asset).GetComponent(type);
			}
			return asset;
		}

		public static void UnloadUnusedAssets()
		{
		}

		internal static void Clear()
		{
			loaded.Clear();
		}

		/// <summary>The Resources folder, found by walking up from the current directory, then from the program's folder.</summary>
		static string FindRoot()
		{
			foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					string r = Path.Combine(d.FullName, "Resources");
					if (Directory.Exists(r))
					{
						return r;
					}
				}
			}
			return null;
		}

		// ---- prefab stand-ins ----

		static GameObject BuildPrefab(string file, string name)
		{
			GameObject go = new GameObject(name);
			go.asset = true;
			List<KeyValuePair<object, JsonElement>> values = new List<KeyValuePair<object, JsonElement>>();
			List<GameObject> inactive = new List<GameObject>();
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
			{
				// components first, so references between them resolve whatever the order
				foreach (JsonProperty node in doc.RootElement.EnumerateObject())
				{
					GameObject g = go.transform.Find(node.Name).gameObject;
					foreach (JsonProperty comp in node.Value.EnumerateObject())
					{
						if (comp.Name == "GameObject")
						{
							JsonElement e;
							if (comp.Value.TryGetProperty("layer", out e))
							{
								g.layer = e.GetInt32();
							}
							if (comp.Value.TryGetProperty("active", out e) && !e.GetBoolean())
							{
								inactive.Add(g);
							}
							continue;
						}
						values.Add(new KeyValuePair<object, JsonElement>(g.AddComponent(FindType(comp.Name, file)), comp.Value.Clone()));
					}
				}
			}
			foreach (KeyValuePair<object, JsonElement> v in values)
			{
				SetFields(v.Key, v.Value, go);
			}
			foreach (GameObject g in inactive)
			{
				g.SetActive(false);
			}
			return go;
		}

		static Type FindType(string name, string file)
		{
			Type t;
			if (types.TryGetValue(name, out t))
			{
				return t;
			}
			t = typeof(Object).Assembly.GetType("UnityEngine." + name);
			if (t == null)
			{
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					t = a.GetType(name);
					if (t != null && typeof(Component).IsAssignableFrom(t))
					{
						break;
					}
					t = null;
				}
			}
			if (t == null)
			{
				throw new InvalidOperationException(file + ": no component type " + name);
			}
			types[name] = t;
			return t;
		}

		/// <summary>Sets the named fields (public or private, or settable properties) of target; returns target (boxed for structs).</summary>
		static object SetFields(object target, JsonElement values, GameObject prefab)
		{
			foreach (JsonProperty p in values.EnumerateObject())
			{
				FieldInfo f = null;
				PropertyInfo prop = null;
				for (Type t = target.GetType(); t != null && f == null && prop == null; t = t.BaseType)
				{
					BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
					f = t.GetField(p.Name, flags);
					if (f == null)
					{
						prop = t.GetProperty(p.Name, flags);
						if (prop != null && !prop.CanWrite)
						{
							prop = null;
						}
					}
				}
				if (f != null)
				{
					f.SetValue(target, Value(p.Value, f.FieldType, prefab));
				}
				else if (prop != null)
				{
					prop.SetValue(target, Value(p.Value, prop.PropertyType, prefab));
				}
				else
				{
					throw new InvalidOperationException("prefab " + prefab.name + ": " + target.GetType().Name + " has no field " + p.Name);
				}
			}
			return target;
		}

		static float F(JsonElement v, string name, float fallback)
		{
			JsonElement e;
			return v.TryGetProperty(name, out e) ? e.GetSingle() : fallback;
		}

		static object Value(JsonElement v, Type t, GameObject prefab)
		{
			if (v.ValueKind == JsonValueKind.Null)
			{
				return null;
			}
			if (t.IsEnum)
			{
				return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
			}
			if (t == typeof(string))
			{
				return v.GetString();
			}
			if (t == typeof(bool))
			{
				return v.GetBoolean();
			}
			if (t.IsPrimitive)
			{
				return Convert.ChangeType(v.GetDouble(), t);
			}
			if (t == typeof(Vector2))
			{
				return new Vector2(F(v, "x", 0f), F(v, "y", 0f));
			}
			if (t == typeof(Vector3))
			{
				return new Vector3(F(v, "x", 0f), F(v, "y", 0f), F(v, "z", 0f));
			}
			if (t == typeof(Color))
			{
				return new Color(F(v, "r", 0f), F(v, "g", 0f), F(v, "b", 0f), F(v, "a", 1f));
			}
			if (t == typeof(GameObject))
			{
				return prefab.transform.Find(v.GetString()).gameObject;
			}
			if (typeof(Component).IsAssignableFrom(t))
			{
				return prefab.transform.Find(v.GetString()).gameObject.GetComponent(t);
			}
			if (t.IsArray)
			{
				Array a = Array.CreateInstance(t.GetElementType(), v.GetArrayLength());
				int i = 0;
				foreach (JsonElement e in v.EnumerateArray())
				{
					a.SetValue(Value(e, t.GetElementType(), prefab), i++);
				}
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (JsonElement e in v.EnumerateArray())
				{
					list.Add(Value(e, t.GetGenericArguments()[0], prefab));
				}
				return list;
			}
			if (v.ValueKind == JsonValueKind.Object && !typeof(Object).IsAssignableFrom(t))
			{
				return SetFields(Activator.CreateInstance(t, true), v, prefab);
			}
			throw new InvalidOperationException("prefab " + prefab.name + ": no value of type " + t.Name + " from " + v);
		}
	}
}
