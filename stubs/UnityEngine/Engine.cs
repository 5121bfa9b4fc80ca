// Stands in for Unity's player loop: the host and the tests drive the frames with Engine.Step / Run / RunUntil.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	// One Step is one frame: Time, FixedUpdate, pending Starts, Update, invokes, coroutines, LateUpdate,
	// pending destroys, end-of-frame coroutines, scene loads. Application.Quit sets quitRequested:
	// the frame then sends OnApplicationQuit to every script, and Run/RunUntil stop.
	public static partial class Engine
	{
		public static bool quitRequested;
		static bool quitSent;

		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<SceneLoad> loads = new List<SceneLoad>();
		internal static string activeScene = "";

		class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }
		class SceneLoad { public string name; public LoadSceneMode mode; public AsyncOperation op; }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static void Step(float deltaTime = 1f / 60f)
		{
			Time.Advance(deltaTime);
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				Each(true, "FixedUpdate");
				Time.inFixedStep = false;
				RunCoroutines(typeof(WaitForFixedUpdate));
			}
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.started && !b.pendingDestroy && Runs(b)) { b.started = true; Messages.Call(b, "Start"); }
			Each(true, "Update");
			RunInvokes();
			RunCoroutines(null);
			Each(true, "LateUpdate");
			RunDestroys();
			RunCoroutines(typeof(WaitForEndOfFrame));
			Input.EndFrame();
			RunLoads();
			if (quitRequested && !quitSent)
			{
				quitSent = true;
				// Only OnApplicationQuit is sent; Unity then also disables and destroys every
				// object with OnDisable and OnDestroy, while here the objects stay alive.
				Each(false, "OnApplicationQuit");
			}
		}

		public static void Run(float seconds)
		{
			for (float t = 0f; t < seconds && !quitRequested; t += 1f / 60f) Step();
		}

		public static bool RunUntil(Func<bool> done, float maxSeconds)
		{
			for (float t = 0f; !done(); t += 1f / 60f)
			{
				if (t >= maxSeconds || quitRequested) return false;
				Step();
			}
			return true;
		}

		// the phone going to the background and back, or losing focus
		public static void ApplicationPause(bool pause) { Each(false, "OnApplicationPause", pause); }
		public static void ApplicationFocus(bool focus) { Each(false, "OnApplicationFocus", focus); }

		// destroys every object and forgets scenes, loads, Time and the quit flag (for tests)
		public static void Reset()
		{
			foreach (GameObject go in GameObject.all.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			foreach (MonoBehaviour b in behaviours.ToArray()) DestroyNow(b.gameObject);
			GameObject.all.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroys.Clear();
			scenes.Clear();
			loads.Clear();
			activeScene = "";
			quitRequested = quitSent = false;
			Time.Reset();
		}

		static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabledValue && b.gameObject.activeInHierarchy; }

		static void Each(bool startedOnly, string message, object value = null)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (startedOnly ? b.started && Runs(b) : !b.destroyed && b.gameObject.activeInHierarchy)
					Messages.Call(b, message, value);
			}
		}

		// lifecycle

		internal static void Added(MonoBehaviour b)
		{
			behaviours.Add(b);
			if (b.gameObject.activeInHierarchy) Wake(b);
		}

		static void Wake(MonoBehaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Messages.Call(b, "Awake");
			}
			if (b.enabledValue && !b.enableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
			{
				b.enableCalled = true;
				Messages.Call(b, "OnEnable");
			}
		}

		static void Disable(MonoBehaviour b)
		{
			if (!b.enableCalled) return;
			b.enableCalled = false;
			Messages.Call(b, "OnDisable");
		}

		internal static void EnabledChanged(MonoBehaviour b)
		{
			if (!b.awoken || b.destroyed || !b.gameObject.activeInHierarchy) return;
			if (b.enabledValue) Wake(b);
			else Disable(b);
		}

		internal static void ActiveChanged(GameObject go, bool active)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour b) || b.destroyed) continue;
				if (active) Wake(b);
				else
				{
					Disable(b);
					StopCoroutines(b, co => true);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelfValue && !child.gameObject.destroyed) ActiveChanged(child.gameObject, active);
		}

		// destroying

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (t <= 0f) MarkPending(obj);
			destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		static void MarkPending(Object obj)
		{
			if (obj is MonoBehaviour mb) mb.pendingDestroy = true;
			if (!(obj is GameObject go)) return;
			foreach (Component c in go.components) MarkPending(c);
			foreach (Transform child in go.transform.children) MarkPending(child.gameObject);
		}

		static void RunDestroys()
		{
			var due = destroys.FindAll(d => d.Value <= Time.time);
			destroys.RemoveAll(d => d.Value <= Time.time);
			foreach (var d in due) if (d.Key) DestroyNow(d.Key);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				var tree = new List<GameObject>();
				Collect(go, tree);
				foreach (GameObject g in tree) foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour b && !b.destroyed) Disable(b);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				foreach (GameObject g in tree)
				{
					GameObject.all.Remove(g);
					foreach (Component c in g.components.ToArray()) RemoveComponent(c);
					g.destroyed = true;
					if (g.placeholders != null) foreach (GameObject p in g.placeholders) if (p) DestroyNow(p);
				}
			}
			else if (obj is Transform)
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (obj is Component c)
			{
				if (c is MonoBehaviour b) Disable(b);
				c.gameObject.components.Remove(c);
				RemoveComponent(c);
			}
			else obj.destroyed = true;
		}

		static void Collect(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform child in go.transform.children) Collect(child.gameObject, tree);
		}

		static void RemoveComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour b)
			{
				if (b.awoken) Messages.Call(b, "OnDestroy");
				StopCoroutines(b, co => true);
				CancelInvoke(b, null);
				behaviours.Remove(b);
			}
			c.destroyed = true;
		}

		// coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in coroutines) if (c.owner == (object)owner && match(c)) c.done = true;
		}

		// runs the coroutine to its next yield and notes what it waits for
		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					c.done = true;
					Debug.LogException(e);
					return;
				}
				if (c.done) return;
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) c.done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.wait = y;
				c.frame = Time.frameCount;
				if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
				return;
			}
		}

		// phase: null for the Update phase, else the yield type this phase resumes
		static void RunCoroutines(Type phase)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				object w = c.wait;
				bool ready;
				if (phase != null) ready = w != null && w.GetType() == phase;
				else if (w is WaitForSeconds) ready = c.frame < Time.frameCount && Time.time >= c.resumeAt;
				else if (w is Coroutine other) ready = other.done;
				else if (w is AsyncOperation op) ready = op.isDone;
				else ready = !(w is WaitForEndOfFrame || w is WaitForFixedUpdate) && c.frame < Time.frameCount;
				if (ready) Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// invokes

		internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return invokes.Exists(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.at > Time.time || !invokes.Contains(i)) continue;
				if (i.repeat > 0f) i.at += i.repeat;
				else invokes.Remove(i);
				if (Messages.Find(i.owner.GetType(), i.method, null) == null)
					Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
				else Messages.Call(i.owner, i.method);
			}
		}

		// scenes

		internal static AsyncOperation LoadScene(string name, LoadSceneMode mode)
		{
			var load = new SceneLoad { name = name, mode = mode, op = new AsyncOperation() };
			loads.Add(load);
			return load.op;
		}

		static void RunLoads()
		{
			foreach (SceneLoad load in loads.ToArray())
			{
				if (!load.op.allowSceneActivation) { load.op.progressValue = 0.9f; continue; }
				loads.Remove(load);
				if (load.mode == LoadSceneMode.Single)
				{
					foreach (GameObject go in GameObject.all.ToArray())
						if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad) DestroyNow(go);
					activeScene = load.name;
				}
				Action build;
				// A name with no registered builder still clears the old scene in Single mode and
				// completes with nothing logged; Unity logs an error for a scene not in the build
				// settings and loads nothing.
				if (scenes.TryGetValue(load.name, out build))
				{
					try { build(); }
					catch (Exception e) { Debug.LogException(e); }
				}
				load.op.progressValue = 1f;
				load.op.done = true;
			}
		}
	}
}
