// Stands in for UnityEngine.JsonUtility: the public fields of [Serializable] classes, nested
// [Serializable] classes, List<T> and arrays of them, numbers, bools, strings and enums (as numbers). FromJson makes a new T, so fields missing from the JSON keep their
// initializers; an empty string gives null. '|' in strings is written as \u007c, so the output never
// holds a '|'.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static string ToJson(object obj)
		{
			if (obj == null)
				return string.Empty;
			var sb = new StringBuilder();
			WriteObject(sb, obj);
			return sb.ToString();
		}

		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrWhiteSpace(json))
				return default(T);
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
					return (T)ReadValue(doc.RootElement, typeof(T));
			}
			catch (JsonException e)
			{
				throw new ArgumentException("JSON parse error: " + e.Message, e);
			}
			catch (InvalidOperationException e)
			{
				throw new ArgumentException("JSON value error: " + e.Message, e);
			}
		}

		static List<FieldInfo> SerializedFields(Type type)
		{
			var chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				chain.Insert(0, t);
			var result = new List<FieldInfo>();
			foreach (Type t in chain)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly)
						continue;
					if (!f.IsPublic)
						continue;
					if (IsSerializable(f.FieldType))
						result.Add(f);
				}
			}
			return result;
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string))
				return true;
			Type elem = ElementType(t);
			if (elem != null)
				return ElementType(elem) == null && IsSerializable(elem);
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && t.Assembly != typeof(object).Assembly;
		}

		static Type ElementType(Type t)
		{
			if (t.IsArray)
				return t.GetElementType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return t.GetGenericArguments()[0];
			return null;
		}

		static void WriteObject(StringBuilder sb, object obj)
		{
			sb.Append('{');
			bool first = true;
			foreach (FieldInfo f in SerializedFields(obj.GetType()))
			{
				if (!first)
					sb.Append(',');
				first = false;
				WriteString(sb, f.Name);
				sb.Append(':');
				WriteValue(sb, f.GetValue(obj), f.FieldType);
			}
			sb.Append('}');
		}

		static void WriteValue(StringBuilder sb, object v, Type t)
		{
			if (t == typeof(string))
			{
				WriteString(sb, (string)v ?? string.Empty);
			}
			else if (t == typeof(bool))
			{
				sb.Append((bool)v ? "true" : "false");
			}
			else if (t == typeof(float))
			{
				sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (t == typeof(double))
			{
				sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (t.IsEnum)
			{
				sb.Append(Convert.ToInt64(v, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
			}
			else if (t.IsPrimitive)
			{
				sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture));
			}
			else if (ElementType(t) != null)
			{
				Type elem = ElementType(t);
				sb.Append('[');
				if (v != null)
				{
					int i = 0;
					foreach (object e in (IEnumerable)v)
					{
						if (i++ > 0)
							sb.Append(',');
						WriteValue(sb, e, elem);
					}
				}
				sb.Append(']');
			}
			else
			{
				// A null serializable object is written with its defaults, as Unity does.
				WriteObject(sb, v ?? Activator.CreateInstance(t, true));
			}
		}

		static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '|': sb.Append("\\u007c"); break;
					default:
						if (c < ' ')
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						else
							sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}

		static object ReadValue(JsonElement e, Type t)
		{
			if (t == typeof(string))
				return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Null ? null : e.GetRawText();
			if (t == typeof(bool))
				return e.ValueKind == JsonValueKind.True;
			if (t.IsEnum)
				return Enum.ToObject(t, ReadInteger(e));
			if (t == typeof(float))
				return (float)e.GetDouble();
			if (t == typeof(double))
				return e.GetDouble();
			if (t.IsPrimitive)
				return Convert.ChangeType(ReadInteger(e), t, CultureInfo.InvariantCulture);

			Type elem = ElementType(t);
			if (elem != null)
			{
				var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elem));
				if (e.ValueKind == JsonValueKind.Array)
				{
					foreach (JsonElement item in e.EnumerateArray())
						list.Add(ReadValue(item, elem));
				}
				if (!t.IsArray)
					return list;
				Array arr = Array.CreateInstance(elem, list.Count);
				list.CopyTo(arr, 0);
				return arr;
			}

			object obj = Activator.CreateInstance(t, true);
			if (e.ValueKind != JsonValueKind.Object)
				return obj;
			foreach (FieldInfo f in SerializedFields(t))
			{
				JsonElement value;
				if (e.TryGetProperty(f.Name, out value))
					f.SetValue(obj, ReadValue(value, f.FieldType));
			}
			return obj;
		}

		static long ReadInteger(JsonElement e)
		{
			long l;
			if (e.TryGetInt64(out l))
				return l;
			return (long)e.GetDouble();
		}
	}
}
