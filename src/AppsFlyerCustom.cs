/*
 * Starts AppsFlyer tracking once in Start, tagging it with the saved user id when save data
 * exists, and reports purchases as revenue events.
 */
using UnityEngine;

public class AppsFlyerCustom : MonoBehaviour {
    const string DevKey = "YOUR_APPSFLYER_DEV_KEY";
    const string PackageName = "com.obveza.catlife";
    const string AppleAppId = "YOUR_APPLE_APP_ID";

    void Start()
    {
        AppsFlyer.setAppsFlyerKey(DevKey);

        // Without loaded save data, no customer user id is set and tracking starts without one.
        if (SaveData.instance != null && SaveData.instance.data != null)
        {
            AppsFlyer.setCustomerUserID(SaveData.instance.data.user_id.ToString());                
        }

        //appleのみ必要
        AppsFlyer.setAppID(PackageName);


        //トラッキングを開始
        AppsFlyer.init(DevKey,
                       "AppsFlyerTrackerCallbacks");
    }

    /// <summary>
    /// 購入に成功した時に呼び出そう
    /// </summary>
    /// <param name="revenue"></param>
    public static void Purchase(int revenue)
    {
        AppsFlyer.setCurrencyCode("JPY");
        // All values are sent as strings, in JPY with a quantity of one, so a revenue of 120 is
        // sent as "120".
        System.Collections.Generic.Dictionary<string, string> eventValues = new System.Collections.Generic.Dictionary<string, string>();
        eventValues.Add("af_currency", "JPY");
        eventValues.Add("af_revenue", revenue.ToString());
        eventValues.Add("af_quantity", "1");
        AppsFlyer.trackRichEvent(AppsFlyer.AFInAppEvents.PURCHASE, eventValues);
    }

}
