// Stand-in for the Unity engine: what Object.Instantiate does (clone a tree and copy fields as Unity's serializer would).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050 // the serialization flags are what Unity reads too

namespace UnityEngine
{
	/// <summary>
	/// Copies a GameObject tree for Instantiate in two passes: CopyTree makes each object and its
	/// empty components, recording original-to-copy pairs in a reference-keyed map, then CopyFields
	/// fills every copied component, so a reference to anything inside the copied tree points to
	/// its copy while references outside it stay shared. Engine-declared state is copied deeply by
	/// CopyState, and game fields are copied only when serialized, by CopySerialized. Host.suspend
	/// stays raised through both passes and is lowered before Host.RefreshTree sees the finished
	/// copy.
	/// </summary>
	internal static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> field_cache = new Dictionary<Type, FieldInfo[]>();

		/// <summary>Clones the object (a GameObject with its children and components; a component clones its GameObject) and runs Awake.</summary>
		internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
		{
			if (Object.IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject src = original as GameObject;
			if (original is Component)
			{
				src = ((Component)original).gameObject;
			}
			if (src == null)
			{
				return original.ShallowCopy();
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> originals = new List<Component>();
			GameObject copy;
			Host.suspend++;
			try
			{
				copy = CopyTree(src, map, originals);
				foreach (Component c in originals)
				{
					CopyFields(c, (Component)map[c], map);
				}
				copy.name = src.name + "(Clone)";
				Transform t = copy.transform;
				if (parent == null || worldPositionStays)
				{
					t.position = src.transform.position;
					t.localScale = src.transform.lossyScale;
				}
				if (parent != null)
				{
					t.SetParent(parent, worldPositionStays);
				}
			}
			finally
			{
				Host.suspend--;
			}
			Host.RefreshTree(copy);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<Component> originals)
		{
			GameObject dst = new GameObject(src.name);
			dst.layer = src.layer;
			if (!src.activeSelf)
			{
				dst.SetActive(false);
			}
			map[src] = dst;
			map[src.transform] = dst.transform;
			originals.Add(src.transform);
			foreach (Component c in src.components)
			{
				if (c is Transform)
				{
					continue;
				}
				Component k = (Component)Activator.CreateInstance(c.GetType(), true);
				k.go = dst;
				dst.components.Add(k);
				map[c] = k;
				originals.Add(c);
			}
			foreach (Transform child in src.transform.children)
			{
				GameObject d = CopyTree(child.gameObject, map, originals);
				d.transform._parent = dst.transform;
				dst.transform.children.Add(d.transform);
			}
			return dst;
		}

		static bool IsEngine(Type t)
		{
			return t.Assembly == typeof(Object).Assembly;
		}

		/// <summary>Fields to copy: engine-declared ones all (internal state) except the links Host manages; game-declared ones as Unity serializes them.</summary>
		static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] found;
			if (field_cache.TryGetValue(type, out found))
			{
				return found;
			}
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (IsEngine(t))
					{
						if (t == typeof(Transform) && (f.Name == "_parent" || f.Name == "children"))
						{
							continue;
						}
						list.Add(f);
					}
					else if (IsSerialized(f))
					{
						list.Add(f);
					}
				}
			}
			found = list.ToArray();
			field_cache[type] = found;
			return found;
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsLiteral || f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0)
			{
				return false;
			}
			if (!f.IsPublic && !HasAttribute(f, "SerializeField"))
			{
				return false;
			}
			return IsSerializableType(f.FieldType);
		}

		static bool HasAttribute(FieldInfo f, string name)
		{
			foreach (object a in f.GetCustomAttributes(true))
			{
				if (a.GetType().Name == name || a.GetType().Name == name + "Attribute")
				{
					return true;
				}
			}
			return false;
		}

		static bool IsSerializableType(Type t)
		{
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsSerializableType(t.GetGenericArguments()[0]);
			}
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (IsEngine(t))
			{
				return t.IsValueType || IsSerializableClass(t);
			}
			return IsSerializableClass(t) && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t);
		}

		static bool IsSerializableClass(Type t)
		{
			return (t.Attributes & TypeAttributes.Serializable) != 0;
		}

		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
			{
				object v = f.GetValue(src);
				bool engine = IsEngine(f.DeclaringType);
				f.SetValue(dst, engine ? CopyState(v, map) : CopySerialized(v, map, 0));
			}
		}

		static object Remap(Object o, Dictionary<object, object> map)
		{
			object clone;
			return map.TryGetValue(o, out clone) ? clone : o;
		}

		/// <summary>A serialized value: engine objects remapped, lists/arrays/[Serializable] classes copied (no shared references).</summary>
		static object CopySerialized(object v, Dictionary<object, object> map, int depth)
		{
			// A null field of a [Serializable] class type stays null in this stub, whereas Unity's
			// serializer gives such a field a new default instance in the copy.
			if (v == null || depth > 10)
			{
				return null;
			}
			Type t = v.GetType();
			if (v is Object)
			{
				return Remap((Object)v, map);
			}
			if (t.IsPrimitive || t.IsEnum || v is string)
			{
				return v;
			}
			if (t.IsArray)
			{
				Array a = (Array)v;
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					r.SetValue(CopySerialized(a.GetValue(i), map, depth + 1), i);
				}
				return r;
			}
			if (v is IList && t.IsGenericType)
			{
				IList r = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
				{
					r.Add(CopySerialized(e, map, depth + 1));
				}
				return r;
			}
			object copy = t.IsValueType ? v : Activator.CreateInstance(t, true);
			for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
			{
				foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (IsSerialized(f) || (IsEngine(k) && !f.IsStatic))
					{
						f.SetValue(copy, CopySerialized(f.GetValue(v), map, depth + 1));
					}
				}
			}
			return copy;
		}

		/// <summary>An engine component's internal state: a deep copy keeping shared references shared, engine objects remapped.</summary>
		static object CopyState(object v, Dictionary<object, object> map)
		{
			if (v == null)
			{
				return null;
			}
			if (v is Object)
			{
				return Remap((Object)v, map);
			}
			Type t = v.GetType();
			if (t.IsValueType || v is string || v is Delegate)
			{
				return v;
			}
			object done;
			if (!t.IsValueType && map.TryGetValue(v, out done))
			{
				return done;
			}
			if (t.IsArray)
			{
				Array a = (Array)v;
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = r;
				for (int i = 0; i < a.Length; i++)
				{
					r.SetValue(CopyState(a.GetValue(i), map), i);
				}
				return r;
			}
			if (v is IDictionary)
			{
				IDictionary r = (IDictionary)Activator.CreateInstance(t);
				map[v] = r;
				foreach (DictionaryEntry e in (IDictionary)v)
				{
					r[CopyState(e.Key, map)] = CopyState(e.Value, map);
				}
				return r;
			}
			if (v is IList)
			{
				IList r = (IList)Activator.CreateInstance(t);
				map[v] = r;
				foreach (object e in (IList)v)
				{
					r.Add(CopyState(e, map));
				}
				return r;
			}
			if (!IsEngine(t))
			{
				return v;
			}
			object copy = RuntimeHelpers.GetUninitializedObject(t);
			map[v] = copy;
			for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
			{
				foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					f.SetValue(copy, CopyState(f.GetValue(v), map));
				}
			}
			return copy;
		}
	}
}
