// Stands in for the phone side of the SDKs: the record of their calls, their later callbacks and the billing account.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Every call the SDK stand-ins received, in order ("FirebaseAnalytics.LogEvent login"); each is also logged.</summary>
public static class SdkRecord
{
	public static readonly List<string> Calls = new List<string>();

	internal static void Add(string call)
	{
		Calls.Add(call);
		Debug.Log(call);
	}
}

/// <summary>The billing stand-ins (UnityEngine.Purchasing, Prime31) answer unpaid; only a test may set Paid.</summary>
public static class BillingStandIn
{
	public static bool Paid { get; set; }
}

/// <summary>Runs what an SDK answers later (its native callbacks) on a following frame.</summary>
internal class SdkLoop : MonoBehaviour
{
	static SdkLoop instance;
	readonly Queue<Action> later = new Queue<Action>();

	/// <summary>Queues the action; the loop answered is this run's (a new one after the engine is reset).</summary>
	internal static SdkLoop Later(Action action)
	{
		if (instance == null)
		{
			GameObject go = new GameObject("SdkLoop");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<SdkLoop>();
		}
		instance.later.Enqueue(action);
		return instance;
	}

	void Update()
	{
		for (int i = later.Count; i > 0; i--)
		{
			later.Dequeue()();
		}
	}
}
