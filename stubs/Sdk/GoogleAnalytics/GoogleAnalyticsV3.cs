// Stands in for the Google Analytics v3 plug-in: each hit is recorded and logged.
public class GoogleAnalyticsV3
{
	/// <summary>
	/// Set at class load; the plug-in sets it from its scene component.
	/// </summary>
	public static readonly GoogleAnalyticsV3 instance = new GoogleAnalyticsV3();

	public void LogScreen(string title) { SdkRecord.Add("GoogleAnalyticsV3.LogScreen " + title); }

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		SdkRecord.Add("GoogleAnalyticsV3.LogEvent " + string.Join(" ", eventCategory, eventAction, eventLabel, value));
	}

	public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping, string currencyCode)
	{
		SdkRecord.Add("GoogleAnalyticsV3.LogTransaction " + string.Join(" ", transID, affiliation, revenue, tax, shipping, currencyCode));
	}
}
