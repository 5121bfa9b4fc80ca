// Stands in for UnityEngine.GameObject: components, activation, Find, SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public partial class GameObject : Object
	{
		// every live GameObject of the scenes (placeholders are kept out of it)
		internal static readonly List<GameObject> all = new List<GameObject>();

		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool dontDestroyOnLoad;
		internal bool placeholder;
		internal List<GameObject> placeholders;
		Transform m_Transform;

		/// <summary>
		/// Any string is accepted as a tag in this stub, while Unity throws when the tag is not
		/// defined in the project's tag list.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// This stub does no range check on the layer, while Unity logs an error and rejects a
		/// layer outside 0 to 31.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool placeholder)
		{
			this.name = name;
			this.placeholder = placeholder;
			m_Transform = new Transform();
			m_Transform.gameObject = this;
			this.components.Add(m_Transform);
			if (!placeholder) all.Add(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy { get { return activeSelfValue && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			components.Add(c);
			Serialization.FillDefaults(c);
			if (c is MonoBehaviour mb) Engine.Added(mb);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (c.GetType().Name == type && !c.destroyed) return c;
			return null;
		}

		public T[] GetComponents<T>() { return (T[])Typed(typeof(T), Gather(typeof(T), false, false)); }
		public Component[] GetComponents(Type type) { return ToArray(type, Gather(type, false, false)); }

		public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			List<Component> list = Gather(type, true, includeInactive);
			return list.Count > 0 ? list[0] : null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return (T[])Typed(typeof(T), Gather(typeof(T), true, includeInactive)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return ToArray(type, Gather(type, true, includeInactive)); }

		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_Transform; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				Component c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return (T[])Typed(typeof(T), Parents(typeof(T), includeInactive)); }

		public Component[] GetComponentsInParent(Type type, bool includeInactive = false) { return ToArray(type, Parents(type, includeInactive)); }

		List<Component> Parents(Type type, bool includeInactive)
		{
			var list = new List<Component>();
			for (Transform t = m_Transform; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.Gather(type, false, true));
			return list;
		}

		List<Component> Gather(Type type, bool children, bool includeInactive)
		{
			var list = new List<Component>();
			if (!includeInactive && !activeInHierarchy && children) return list;
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) list.Add(c);
			if (children) foreach (Transform child in m_Transform.children)
				if (includeInactive || child.gameObject.activeSelfValue) list.AddRange(child.gameObject.Gather(type, true, includeInactive));
			return list;
		}

		// an array whose element type is the asked type, as Unity gives
		static Array Typed(Type type, IList list)
		{
			Array a = Array.CreateInstance(type, list.Count);
			list.CopyTo(a, 0);
			return a;
		}

		static Component[] ToArray(Type type, List<Component> list) { return Typed(type, list) as Component[] ?? list.ToArray(); }

		// the components (or GameObjects) of the scenes assignable to type; activeOnly leaves out inactive objects
		internal static Object[] Collect(Type type, bool activeOnly)
		{
			var list = new List<Object>();
			foreach (GameObject go in all.ToArray())
			{
				if (go.destroyed || activeOnly && !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (Component c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) list.Add(c);
			}
			return (Object[])Typed(type, list);
		}

		// an active object by name, or by a path from a root ("Root/Child")
		public static GameObject Find(string name)
		{
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			foreach (GameObject go in all)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (slash < 0) { if (go.name == path) return go; continue; }
				if (go.transform.parent != null || go.name != path.Substring(0, slash)) continue;
				Transform t = go.transform.Find(path.Substring(slash + 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		// reaches the methods of that name on every script of this object, private ones too; disabled scripts receive it, inactive objects don't
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = activeInHierarchy && Deliver(methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			for (Transform t = m_Transform; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy) received |= t.gameObject.Deliver(methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = activeInHierarchy && Broadcast(methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		bool Broadcast(string methodName, object value)
		{
			bool received = Deliver(methodName, value);
			foreach (Transform child in m_Transform.children.ToArray())
				if (child.gameObject.activeInHierarchy) received |= child.gameObject.Broadcast(methodName, value);
			return received;
		}

		bool Deliver(string methodName, object value)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || c.destroyed) continue;
				MethodInfo m = Messages.Find(c.GetType(), methodName, value);
				if (m == null) continue;
				received = true;
				Messages.Call(mb, m, value);
			}
			return received;
		}
	}
}
