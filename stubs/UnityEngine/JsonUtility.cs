// Stand-in for the Unity engine: JsonUtility on System.Text.Json, with Unity's rules: fields only (public or
// [SerializeField]; not static, const, readonly or [NonSerialized]), base class fields first, nested classes,
// structs, arrays and List<T> recursively, enums as numbers, engine objects (UnityEngine.Object) left out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		const int MaxDepth = 10;  // Unity's serialization depth limit

		/// <summary>"" for null.</summary>
		public static string ToJson(object obj)
		{
			if (obj == null)
			{
				return "";
			}
			CheckObjectType(obj.GetType());
			MemoryStream ms = new MemoryStream();
			JsonWriterOptions options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
			using (Utf8JsonWriter w = new Utf8JsonWriter(ms, options))
			{
				WriteObject(w, obj.GetType(), obj, 0);
			}
			return Encoding.UTF8.GetString(ms.ToArray());
		}

		/// <summary>Sets the target's fields the JSON names (a MonoBehaviour too); other fields keep their values.</summary>
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (objectToOverwrite == null)
			{
				throw new ArgumentNullException(nameof(objectToOverwrite));
			}
			if (string.IsNullOrEmpty(json))
			{
				return;
			}
			CheckObjectType(objectToOverwrite.GetType());
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				ReadObject(Root(doc), objectToOverwrite.GetType(), objectToOverwrite, 0);
			}
		}

		static JsonElement Root(JsonDocument doc)
		{
			if (doc.RootElement.ValueKind != JsonValueKind.Object)
			{
				throw new ArgumentException("JSON must represent an object type.");
			}
			return doc.RootElement;
		}

		static void CheckObjectType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || ElementType(t) != null)
			{
				throw new ArgumentException("JSON must represent an object type.");
			}
		}

		// ---- which fields ----

		static readonly Dictionary<Type, List<FieldInfo>> field_cache = new Dictionary<Type, List<FieldInfo>>();

		static bool IsEngineObject(Type t)
		{
			return typeof(Object).IsAssignableFrom(t);
		}

		/// <summary>The serialized fields, base class first; the engine's own classes (MonoBehaviour, ...) add none.</summary>
		static List<FieldInfo> Fields(Type type)
		{
			List<FieldInfo> list;
			if (field_cache.TryGetValue(type, out list))
			{
				return list;
			}
			List<Type> chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(object) && !(IsEngineObject(t) && t.Assembly == typeof(Object).Assembly); t = t.BaseType)
			{
				chain.Insert(0, t);
			}
			list = new List<FieldInfo>();
			foreach (Type t in chain)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Supported(f.FieldType, true))
					{
						list.Add(f);
					}
				}
			}
			field_cache[type] = list;
			return list;
		}

		/// <summary>The element type of T[] or List&lt;T&gt;, else null.</summary>
		static Type ElementType(Type t)
		{
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 ? t.GetElementType() : null;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return t.GetGenericArguments()[0];
			}
			return null;
		}

		static bool Supported(Type t, bool allowCollection)
		{
			if (t.IsPrimitive)
			{
				return t != typeof(IntPtr) && t != typeof(UIntPtr);
			}
			if (t.IsEnum || t == typeof(string))
			{
				return true;
			}
			Type element = ElementType(t);
			if (element != null)
			{
				return allowCollection && Supported(element, false);
			}
			// Unlike Unity, which serializes a nested class or struct field only when its type
			// carries [Serializable], this stub has no such check, so any non-System class or
			// struct passes.
			if (t.IsArray || t.IsInterface || t.IsAbstract || t.IsPointer || IsEngineObject(t) || typeof(Delegate).IsAssignableFrom(t))
			{
				return false;
			}
			// no other System type (DateTime, Dictionary, decimal, Nullable, ...) is serialized
			return t.Namespace == null || !(t.Namespace == "System" || t.Namespace.StartsWith("System.", StringComparison.Ordinal));
		}

		// ---- writing ----

		static void WriteObject(Utf8JsonWriter w, Type type, object obj, int depth)
		{
			w.WriteStartObject();
			foreach (FieldInfo f in Fields(type))
			{
				w.WritePropertyName(f.Name);
				WriteValue(w, f.FieldType, f.GetValue(obj), depth + 1);
			}
			w.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter w, Type t, object v, int depth)
		{
			if (t == typeof(string))
			{
				w.WriteStringValue((string)v ?? "");
			}
			else if (t == typeof(bool))
			{
				w.WriteBooleanValue((bool)v);
			}
			else if (t == typeof(float))
			{
				w.WriteNumberValue((float)v);
			}
			else if (t == typeof(double))
			{
				w.WriteNumberValue((double)v);
			}
			else if (t == typeof(ulong))
			{
				w.WriteNumberValue((ulong)v);
			}
			else if (t == typeof(char))
			{
				w.WriteNumberValue((char)v);
			}
			else if (t.IsPrimitive || t.IsEnum)
			{
				w.WriteNumberValue(Convert.ToInt64(v));
			}
			else if (ElementType(t) != null)
			{
				w.WriteStartArray();
				if (v != null)
				{
					foreach (object e in (IEnumerable)v)
					{
						WriteValue(w, ElementType(t), e, depth + 1);
					}
				}
				w.WriteEndArray();
			}
			else if (v == null || depth > MaxDepth)
			{
				// A null class field is written as JSON null here, whereas Unity's serializer has
				// no null for custom classes and writes an object of default field values instead.
				w.WriteNullValue();
			}
			else
			{
				WriteObject(w, t, v, depth);
			}
		}

		// ---- reading ----

		static object Create(Type t)
		{
			if (t.IsValueType)
			{
				return Activator.CreateInstance(t);
			}
			try
			{
				return Activator.CreateInstance(t, true);
			}
			catch (MissingMethodException)
			{
				return RuntimeHelpers.GetUninitializedObject(t);
			}
		}

		static void ReadObject(JsonElement e, Type type, object target, int depth)
		{
			foreach (FieldInfo f in Fields(type))
			{
				JsonElement p;
				if (e.TryGetProperty(f.Name, out p))
				{
					f.SetValue(target, ReadValue(p, f.FieldType, f.GetValue(target), depth + 1));
				}
			}
		}

		/// <summary>The value of type t the JSON holds; current where the JSON holds no value of that kind.</summary>
		static object ReadValue(JsonElement p, Type t, object current, int depth)
		{
			JsonValueKind kind = p.ValueKind;
			if (t == typeof(string))
			{
				return kind == JsonValueKind.String ? p.GetString() : current;
			}
			if (t == typeof(bool))
			{
				return kind == JsonValueKind.True || kind == JsonValueKind.False ? p.GetBoolean() : current;
			}
			if (t.IsPrimitive || t.IsEnum)
			{
				if (kind != JsonValueKind.Number)
				{
					return current;
				}
				if (t == typeof(float)) return p.GetSingle();
				if (t == typeof(double)) return p.GetDouble();
				if (t == typeof(ulong)) return p.GetUInt64();
				long n;
				if (!p.TryGetInt64(out n))
				{
					n = (long)p.GetDouble();
				}
				if (t.IsEnum) return Enum.ToObject(t, n);
				if (t == typeof(char)) return (char)n;
				return Convert.ChangeType(n, t);
			}
			Type element = ElementType(t);
			if (element != null)
			{
				if (kind != JsonValueKind.Array && kind != JsonValueKind.Null)
				{
					return current;
				}
				IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
				if (kind == JsonValueKind.Array)
				{
					foreach (JsonElement item in p.EnumerateArray())
					{
						list.Add(ReadValue(item, element, element.IsValueType ? Activator.CreateInstance(element) : null, depth + 1));
					}
				}
				if (!t.IsArray)
				{
					return list;
				}
				Array a = Array.CreateInstance(element, list.Count);
				list.CopyTo(a, 0);
				return a;
			}
			if (kind == JsonValueKind.Null)
			{
				return t.IsValueType ? current : null;
			}
			if (kind != JsonValueKind.Object || depth > MaxDepth)
			{
				return current;
			}
			object target = current ?? Create(t);
			ReadObject(p, t, target, depth);
			return target;
		}
	}
}
