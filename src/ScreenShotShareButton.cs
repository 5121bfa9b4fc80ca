/*
 * Hands the prepared text, link and image path to SocialConnector for sharing. It then starts a
 * request that logs the share action with the device id, diamond points, coin count and
 * normal-mode star total. ScreenShotButton fills the three fields before the button is clicked.
 */
using UnityEngine;
using SocialConnector;
using ObveZa.MonoBehaviour.WWW.Json;

public class ScreenShotShareButton : MonoBehaviour {

    public string text = string.Empty;

    public string url = string.Empty;

    public string textureUrl = string.Empty;

    void OnClick()
    {
        //ソーシャル.
        SocialConnector.SocialConnector.Share(text, url, textureUrl);

        //・スクリーンショットのアクションログ取得
        JsonOperation operation = JsonManager.Create(
            URL.InsertUserAction,
            "device_id", Global.deviceId,
            "user_state01", SaveData.instance.data.diamondPoint.ToString(),
            "user_state02", SaveData.instance.data.coinNum.ToString(),
            "user_state03", WorldManager.getStageStarsNum(WorldManager.Mode.Normal).ToString(),
            "action_category", "105",
            "app_ver", "3");
        operation.Start();
    }
}
