/*
 * Starts Firebase Analytics once per process, with the saved device ID as the user ID, then logs a
 * login event. Start reads the ID from SaveData. Initialize guards with a static flag and checks
 * Firebase dependencies. It then initializes at once, or only after an asynchronous dependency fix
 * succeeds.
 */
using UnityEngine;
using Firebase;
using Firebase.Analytics;

public class FirebaseManager : MonoBehaviour {
	static bool initialize = false;

	void Start()
	{
		if (SaveData.instance != null && SaveData.instance.data != null && !string.IsNullOrEmpty(SaveData.instance.data.deviceId))
		{
			Initialize(SaveData.instance.data.deviceId.ToString());
		}
	}

	public static void Initialize(string userId)
	{
		if (initialize) return;
		// The flag is set before the dependency check, so a failed fix still blocks any later call
		// from retrying.
		initialize = true;

		var dependencyStatus = FirebaseApp.CheckDependencies();
		if (dependencyStatus != DependencyStatus.Available) {
			FirebaseApp.FixDependenciesAsync().ContinueWith(task => {
				dependencyStatus = FirebaseApp.CheckDependencies();
				if (dependencyStatus == DependencyStatus.Available) {
					InitializeFirebase(userId);
				} else {
					Debug.LogError("Could not resolve all Firebase dependencies: " + dependencyStatus);
					// Firebase Unity SDK is not safe to use here.
				}
			});
		} else {
			InitializeFirebase(userId);
		}
	}

	static void InitializeFirebase(string userId)
	{
		FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
		FirebaseAnalytics.SetUserProperty(FirebaseAnalytics.UserPropertySignUpMethod, "Google");
		// Set the user ID.
		FirebaseAnalytics.SetUserId(userId);
		FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);

	}
}
