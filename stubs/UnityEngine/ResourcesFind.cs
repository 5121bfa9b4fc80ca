// Stands in for the scene half of UnityEngine.Resources (Resources.Load is in another file).
using System;

namespace UnityEngine
{
	public static partial class Resources
	{
		// every object of the scenes, inactive ones too, in an array of the asked type
		public static Object[] FindObjectsOfTypeAll(Type type) { return GameObject.Collect(type, false); }
		public static T[] FindObjectsOfTypeAll<T>() where T : Object { return (T[])FindObjectsOfTypeAll(typeof(T)); }

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true, progressValue = 1f }; }
	}
}
