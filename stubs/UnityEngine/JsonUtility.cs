// Stands in for UnityEngine.JsonUtility: JSON into the fields Unity serializes (public or [SerializeField]).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static partial class JsonUtility
	{
		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

		public static object FromJson(string json, Type type)
		{
			// This stub creates any type, MonoBehaviour and ScriptableObject included, while
			// Unity's FromJson throws for types derived from UnityEngine.Object.
			object target = Activator.CreateInstance(type, true);
			FromJsonOverwrite(json, target);
			return target;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				Fill(objectToOverwrite, doc.RootElement);
			}
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Only the field's own marks are checked here, so a field of a class type
					// without [Serializable] is still read, while Unity's serializer leaves such
					// fields out.
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
					{
						yield return f;
					}
				}
			}
		}

		static void Fill(object target, JsonElement json)
		{
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				JsonElement value = default(JsonElement);
				bool found = json.ValueKind == JsonValueKind.Object && json.TryGetProperty(f.Name, out value) && value.ValueKind != JsonValueKind.Null;
				if (found)
				{
					f.SetValue(target, Read(value, f.FieldType, f.GetValue(target)));
				}
				else if (f.GetValue(target) == null && !typeof(Object).IsAssignableFrom(f.FieldType))
				{
					// as Unity's serializer: no null string, list, array or serializable class after reading
					f.SetValue(target, Blank(f.FieldType));
				}
			}
		}

		static object Blank(Type type)
		{
			if (type == typeof(string)) return string.Empty;
			if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
			if (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null) return Activator.CreateInstance(type);
			return null;
		}

		static object Read(JsonElement value, Type type, object current)
		{
			if (type == typeof(string)) return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
			if (type == typeof(bool)) return value.ValueKind == JsonValueKind.True || value.ValueKind == JsonValueKind.Number && value.GetDouble() != 0;
			if (type.IsEnum) return value.ValueKind == JsonValueKind.String ? Enum.Parse(type, value.GetString()) : Enum.ToObject(type, value.GetInt64());
			if (type.IsPrimitive || type == typeof(decimal)) return Convert.ChangeType(value.GetDouble(), type);
			if (typeof(Object).IsAssignableFrom(type)) return current;
			if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
				foreach (JsonElement item in value.EnumerateArray())
				{
					list.Add(Read(item, element, null));
				}
				if (!type.IsArray) return list;
				Array array = Array.CreateInstance(element, list.Count);
				list.CopyTo(array, 0);
				return array;
			}
			object target = current ?? Activator.CreateInstance(type, true);
			Fill(target, value);
			return target;
		}
	}
}
