using UnityEngine;
using AdColony;

#pragma warning disable 114

public class AdColonyManager : MonoBehaviour {
    public static string AppId = "YOUR_ADCOLONY_APP_ID";
    public static string ZoneId = "YOUR_ADCOLONY_ZONE_ID";
    private void Start()
    {
        // Every zone id after AppId is registered with AdColony; the same zone is listed twice
        // here.
        AdColony.AdColony.Configure("version:3.4.1,store:google",
            AppId,
            // Listing all zones associated with your app will allow
            // you to use all loaded interstitial ads with your app.
            ZoneId,
            ZoneId);
    }
}
