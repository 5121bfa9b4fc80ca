// Stands in for Firebase (FirebaseApp, FirebaseAnalytics): its dependencies are always there; each analytics call is recorded and logged.
using System.Threading.Tasks;

namespace Firebase
{
	public enum DependencyStatus
	{
		Available
	}

	public class FirebaseApp
	{
		public static DependencyStatus CheckDependencies()
		{
			return DependencyStatus.Available;
		}

		public static Task FixDependenciesAsync()
		{
			// Already complete and nothing is installed, whereas Firebase's call tries to repair
			// missing Google Play services.
			return Task.CompletedTask;
		}
	}
}

namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		public const string EventLogin = "login";
		public const string UserPropertySignUpMethod = "sign_up_method";

		public static void SetAnalyticsCollectionEnabled(bool enabled) { SdkRecord.Add("FirebaseAnalytics.SetAnalyticsCollectionEnabled " + enabled); }
		public static void SetUserProperty(string name, string property) { SdkRecord.Add("FirebaseAnalytics.SetUserProperty " + name + " " + property); }
		public static void SetUserId(string userId) { SdkRecord.Add("FirebaseAnalytics.SetUserId " + userId); }
		public static void LogEvent(string name) { SdkRecord.Add("FirebaseAnalytics.LogEvent " + name); }
	}
}
