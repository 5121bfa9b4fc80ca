// Stands in for the AppsFlyer SDK: each call is recorded and logged.
using System.Collections.Generic;

public class AppsFlyer
{
	/// <summary>
	/// Only the purchase name is kept; AppsFlyer's AFInAppEvents also names the other standard
	/// in-app events.
	/// </summary>
	public class AFInAppEvents
	{
		public const string PURCHASE = "af_purchase";
	}

	public static void setAppsFlyerKey(string key) { SdkRecord.Add("AppsFlyer.setAppsFlyerKey " + key); }
	public static void setCustomerUserID(string id) { SdkRecord.Add("AppsFlyer.setCustomerUserID " + id); }
	public static void setAppID(string appleAppId) { SdkRecord.Add("AppsFlyer.setAppID " + appleAppId); }
	public static void init(string devKey, string callbackObject) { SdkRecord.Add("AppsFlyer.init " + devKey + " " + callbackObject); }
	public static void setCurrencyCode(string currencyCode) { SdkRecord.Add("AppsFlyer.setCurrencyCode " + currencyCode); }

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		List<string> pairs = new List<string>();
		foreach (KeyValuePair<string, string> value in eventValues)
		{
			pairs.Add(value.Key + "=" + value.Value);
		}
		SdkRecord.Add("AppsFlyer.trackRichEvent " + eventName + " " + string.Join(" ", pairs));
	}
}
