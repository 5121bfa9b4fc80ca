// Stands in for the AdColony SDK: Configure is recorded; its videos reach the game through AdMob's mediation.
namespace AdColony
{
	public static class AdColony
	{
		public static void Configure(string appVersion, string appId, params string[] zoneIds)
		{
			SdkRecord.Add("AdColony.Configure " + appVersion + " " + appId + " " + string.Join(",", zoneIds));
		}
	}
}
