// Stands in for the CA Reward offer wall plug-in: the settings are kept and execute() records the wall it opens (its rewards go server to server).
using System.Collections.Generic;

public static class CARWall
{
	// android.view.Gravity.RIGHT
	public const int GRAVITY_RIGHT = 5;

	static readonly SortedDictionary<string, string> settings = new SortedDictionary<string, string>();

	public static void setTitle(string title) { settings["title"] = title; }
	public static void setBackButton(string text) { settings["backButton"] = text; }
	public static void setButtonGravity(int gravity) { settings["buttonGravity"] = gravity.ToString(); }
	public static void setBkColor(string color) { settings["bkColor"] = color; }
	public static void setUserKey(string userKey) { settings["userKey"] = userKey; }
	public static void setApiKey(string apiKey) { settings["apiKey"] = apiKey; }
	public static void setAppKey(string appKey) { settings["appKey"] = appKey; }
	public static void setMediaId(string mediaId) { settings["mediaId"] = mediaId; }
	public static void setMediaOwnerId(string mediaOwnerId) { settings["mediaOwnerId"] = mediaOwnerId; }
	public static void setLoadingMsg(string message) { settings["loadingMsg"] = message; }
	public static void setUrl(string url) { settings["url"] = url; }

	public static void execute()
	{
		List<string> pairs = new List<string>();
		foreach (KeyValuePair<string, string> setting in settings)
		{
			pairs.Add(setting.Key + "=" + setting.Value);
		}
		SdkRecord.Add("CARWall.execute " + string.Join(" ", pairs));
	}
}
