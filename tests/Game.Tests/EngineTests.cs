using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EngineTests
{
	static readonly List<string> log = new List<string>();

	class Probe : MonoBehaviour
	{
		public List<int> numbers = null; // the engine gives an empty list before Awake
		public Probe other;
		public Transform child;

		void Awake() { log.Add(name + ".Awake " + (numbers != null) + " " + (other == null)); }
		void OnEnable() { log.Add(name + ".OnEnable"); }
		void Start() { log.Add(name + ".Start"); }
		void Update() { log.Add(name + ".Update"); }
		void OnDisable() { log.Add(name + ".OnDisable"); }
		void OnDestroy() { log.Add(name + ".OnDestroy"); }
		void Hit(string how) { log.Add(name + ".Hit " + how); }

		public IEnumerator Waiting()
		{
			yield return new WaitForSeconds(0.5f);
			log.Add("waited " + Time.time.ToString("0.0"));
			yield return Nested();
			log.Add("after nested");
		}

		IEnumerator Nested()
		{
			yield return null;
			log.Add("nested");
		}
	}

	static Probe Make(string name) { return new GameObject(name).AddComponent<Probe>(); }

	[Fact]
	public void LifecycleRunsInUnitysOrder()
	{
		Engine.Reset();
		log.Clear();
		Probe a = Make("a");
		var sleeper = new GameObject("b");
		sleeper.SetActive(false);
		sleeper.AddComponent<Probe>();
		Assert.Equal(new[] { "a.Awake True True", "a.OnEnable" }, log);
		Engine.Step();
		sleeper.SetActive(true);
		Engine.Step();
		Object.Destroy(a.gameObject);
		Assert.True(a != null);
		Engine.Step();
		Assert.True(a == null);
		Assert.Equal(new[] { "a.Awake True True", "a.OnEnable", "a.Start", "a.Update", "b.Awake True True", "b.OnEnable",
			"b.Start", "a.Update", "b.Update", "a.Update", "b.Update", "a.OnDisable", "a.OnDestroy" }, log);
	}

	[Fact]
	public void SendMessageReachesAPrivateMethod()
	{
		Engine.Reset();
		log.Clear();
		Probe a = Make("a");
		a.gameObject.SendMessage("Hit", "touch", SendMessageOptions.DontRequireReceiver);
		a.gameObject.SendMessage("Missing", SendMessageOptions.DontRequireReceiver);
		Assert.Equal("a.Hit touch", log[2]);
	}

	[Fact]
	public void CoroutineWaitsItsSecondsAndNestedRoutines()
	{
		Engine.Reset();
		log.Clear();
		Probe a = Make("a");
		a.enabled = false;
		log.Clear();
		a.StartCoroutine(a.Waiting());
		Engine.Run(0.45f);
		Assert.Empty(log);
		Assert.True(Engine.RunUntil(() => log.Contains("after nested"), 1f));
		Assert.Equal(new[] { "waited 0.5", "nested", "after nested" }, log);
	}

	[Fact]
	public void InstantiatePointsInnerReferencesIntoTheClone()
	{
		Engine.Reset();
		log.Clear();
		Probe outside = Make("outside");
		Probe root = Make("root");
		Probe inner = Make("inner");
		inner.transform.SetParent(root.transform);
		root.other = outside;
		root.child = inner.transform;
		inner.other = root;
		root.numbers.Add(7);
		Probe copy = Object.Instantiate(root);
		Probe innerCopy = copy.child.GetComponent<Probe>();
		Assert.NotSame(inner, innerCopy);
		Assert.Same(copy.transform, innerCopy.transform.parent);
		Assert.Same(copy, innerCopy.other);
		Assert.Same(outside, copy.other);
		Assert.NotSame(root.numbers, copy.numbers);
		Assert.Equal(new[] { 7 }, copy.numbers);
		Assert.Equal("root(Clone)", copy.name);
	}

	[Fact]
	public void LoadSceneKeepsDontDestroyOnLoadObjects()
	{
		Engine.Reset();
		log.Clear();
		Probe kept = Make("kept");
		Object.DontDestroyOnLoad(kept.gameObject);
		Probe dropped = Make("dropped");
		Engine.RegisterScene("Title", () => Make("title"));
		AsyncOperation op = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Title");
		op.allowSceneActivation = false;
		Engine.Run(0.1f);
		Assert.False(op.isDone);
		op.allowSceneActivation = true;
		Engine.Step();
		Assert.True(op.isDone);
		Assert.True(kept != null && dropped == null);
		Assert.Equal("Title", SceneManager.GetActiveScene().name);
		Assert.NotNull(GameObject.Find("title"));
	}
}
