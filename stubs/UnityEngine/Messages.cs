// Stands in for Unity's message calls: script methods found by name, private ones too, with one optional argument.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

		// the methods of that name with no or one parameter, from the most derived class that declares one
		static MethodInfo[] Candidates(Type type, string name)
		{
			var key = new KeyValuePair<Type, string>(type, name);
			MethodInfo[] found;
			if (cache.TryGetValue(key, out found)) return found;
			found = new MethodInfo[0];
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = Array.FindAll(t.GetMethods(Flags), m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition);
				if (found.Length > 0) break;
			}
			cache[key] = found;
			return found;
		}

		internal static MethodInfo Find(Type type, string name, object value)
		{
			MethodInfo none = null, one = null;
			foreach (MethodInfo m in Candidates(type, name))
			{
				ParameterInfo[] p = m.GetParameters();
				if (p.Length == 0) none = none ?? m;
				else if (value == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(value)) one = one ?? m;
			}
			return value != null ? one ?? none : none ?? one;
		}

		internal static object Invoke(object target, MethodInfo m, object value)
		{
			object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
			return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		// calls it as Unity calls a script's message: an exception is logged, an IEnumerator result runs as a coroutine
		internal static void Call(MonoBehaviour target, MethodInfo m, object value)
		{
			try
			{
				if (Invoke(target, m, value) is IEnumerator routine && target.gameObject.activeInHierarchy) target.StartCoroutine(routine);
			}
			catch (Exception e) { Debug.LogException(e); }
		}

		internal static void Call(MonoBehaviour target, string name, object value = null)
		{
			MethodInfo m = Find(target.GetType(), name, value);
			if (m != null) Call(target, m, value);
		}
	}
}
