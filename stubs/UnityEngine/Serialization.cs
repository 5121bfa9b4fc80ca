// Stands in for Unity's serializer: the defaults a deserialized script gets, and Instantiate's field-by-field copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	static class Serialization
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		/// <summary>
		/// Nesting stops after seven levels here, while Unity's serializer stops at a depth of ten.
		/// </summary>
		const int MaxDepth = 7;

		// engine, NGUI and SDK stand-ins (by assembly name): their missing scene objects get placeholders
		internal static bool IsEngineType(Type t)
		{
			string a = t.Assembly.GetName().Name;
			return a == "UnityEngine" || a == "NGUI" || a == "Sdk";
		}

		static bool IsCore(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(object);
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t);
		}

		static bool IsSerializable(Type t)
		{
			// Any value type passes here, while Unity serializes a custom struct only when it is
			// marked [Serializable].
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsSerializableClass(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType());
			// Nested lists and lists of arrays pass here, though Unity's serializer does not
			// serialize such nested collections.
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]);
		}

		static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializable(f.FieldType);
		}

		// every instance field below the core classes; serializedOnly keeps those Unity serializes
		static IEnumerable<FieldInfo> Fields(Type type, bool serializedOnly)
		{
			for (Type t = type; !IsCore(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Flags))
					if (!serializedOnly ? !f.IsStatic && !f.IsLiteral : IsSerialized(f)) yield return f;
		}

		// before Awake: the serialized fields left null get what Unity's deserializer would give
		internal static void FillDefaults(Component c)
		{
			Fill(c, c.gameObject, 0);
		}

		static void Fill(object target, GameObject owner, int depth)
		{
			foreach (FieldInfo f in Fields(target.GetType(), true))
			{
				if (f.GetValue(target) != null) continue;
				object v = Default(f.FieldType, f.Name, owner, depth);
				if (v != null) f.SetValue(target, v);
			}
		}

		static object Default(Type t, string name, GameObject owner, int depth)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType) return Activator.CreateInstance(t);
			if (IsSerializableClass(t))
			{
				if (depth >= MaxDepth) return null;
				object o = New(t);
				Fill(o, owner, depth + 1);
				return o;
			}
			bool component = typeof(Component).IsAssignableFrom(t) && IsEngineType(t) && !t.IsAbstract && !IsCore(t) && t != typeof(Transform);
			// Unity leaves an unassigned object reference null; here a GameObject, Transform or
			// engine component field instead gets a new placeholder object, except on an owner
			// that is itself a placeholder.
			if (owner.placeholder || !(t == typeof(GameObject) || t == typeof(Transform) || component)) return null;
			var go = new GameObject(name, true);
			(owner.placeholders ?? (owner.placeholders = new List<GameObject>())).Add(go);
			if (t == typeof(GameObject)) return go;
			if (t == typeof(Transform)) return go.transform;
			return go.AddComponent(t);
		}

		static object New(Type t)
		{
			return t.GetConstructor(Flags, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}

		// Instantiate: the object with its children and components; references into the original point into the clone
		internal static Object Clone(Object original, Action<GameObject> place)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy = original.CloneObject();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(source, null, map);
			root.name = source.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
			root.activeSelfValue = false;
			place(root);
			foreach (var pair in map)
			{
				if (!(pair.Value is Component c) || c is Transform) continue;
				FillDefaults(c);
				if (c is MonoBehaviour b) Engine.Added(b);
			}
			root.activeSelfValue = source.activeSelfValue;
			if (root.activeInHierarchy) Engine.ActiveChanged(root, true);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(source.name, false);
			go.tag = source.tag;
			go.layer = source.layer;
			go.activeSelfValue = source.activeSelfValue;
			Transform from = source.transform, to = go.transform;
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			if (parent != null) to.SetParent(parent, false);
			map[source] = go;
			map[from] = to;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go;
				if (c is Behaviour b) ((Behaviour)copy).enabledValue = b.enabledValue;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in from.children) CopyTree(child.gameObject, to, map);
			return go;
		}

		// what Unity serializes is copied; the engine's own classes keep their state in plain fields, as Unity's native side does, so all of theirs
		static void CopyFields(object from, object to, Dictionary<object, object> map, int depth = 0)
		{
			for (Type t = from.GetType(); !IsCore(t); t = t.BaseType)
			{
				bool all = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(Flags))
					if (all ? !f.IsStatic && !f.IsLiteral : IsSerialized(f)) f.SetValue(to, Copy(f.GetValue(from), map, depth));
			}
		}

		static object Copy(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			object mapped;
			if (map.TryGetValue(v, out mapped)) return mapped;
			if (v is Object o)
			{
				GameObject go = o as GameObject ?? (o as Component)?.gameObject;
				return go != null && go.placeholder ? null : v;
			}
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map, depth), i);
				return copy;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) list.Add(Copy(e, map, depth));
				return list;
			}
			if (!IsSerializableClass(t) || depth >= MaxDepth) return v;
			object obj = New(t);
			CopyFields(v, obj, map, depth + 1);
			return obj;
		}
	}

	public partial class Object
	{
		internal Object CloneObject()
		{
			var copy = (Object)MemberwiseClone();
			copy.destroyed = false;
			return copy;
		}
	}
}
