/*
 * Drives a rewarded-video button: a click registers a reward callback with MainManager and asks it
 * to play a video, and Update processes the reward later. Each counted reward raises the saved
 * heart count, reports the view to the server and may fire configured touch messages and a
 * roulette report. Update animates a heart gauge toward that count. Once the gauge fills, it
 * grants the item and resets the count. Separate entry points for Unity Ads, AdColony and
 * Chartboost callbacks all lead into SendActionCategoryHistory.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;

public class UnityAdsButton : MonoBehaviour
{
    [SerializeField]
    GameObject buttonObject;
    [SerializeField]
    BuyDiamondWindow.Category category = BuyDiamondWindow.Category.LifeUp;
    [SerializeField]
    MessageWindow loadWindow;
    [SerializeField]
    MessageWindow getItemWindow;
    [SerializeField]
    UISprite getItemSprite;

    [SerializeField]
    MessageWindow infoWindow;
    [SerializeField]
    UISprite heartSprite;
    [SerializeField]
    UILabel infoLabel;
    [SerializeField]
    UILabel restNumLabel;
	float heartPercent; // モデルデータのハートパーセント数
    float heartDispPercent; // 表示用ハートパーセント数
    /// <summary>
    /// About 1/120 per frame, so moving the gauge by 0.2 takes 24 frames.
    /// </summary>
    const float HeartSpeed = 0.0083333336f; // ハートアニメーションのスピード
    [SerializeField]
    GameObject animationFilter;
    const int LoadPointMax = 3;
    const int LoadPointFrame = 20;
    int loadCount;
    float loadWindowTime;
    /// <summary>
    /// Static, so every instance shares one value. It is true only while the gauge is still moving
    /// and the saved count has reached the maximum.
    /// </summary>
    public static bool AnimationFlag = false;
    bool adColonyShow;
    [SerializeField]
    int itemNum = 1;
    [SerializeField]
    bool resultTouchMessageOnly;
    [SerializeField]
    bool resultTouchMessageGetItemOnly;
    [SerializeField]
    TouchMessage resultTouchMessage;

    [SerializeField]
    bool rouletteFlag;

	/// <summary>
	/// Static and shared across instances. While it is true, Update keeps MainManager's display
	/// filter on every frame.
	/// </summary>
	public static bool VideoPlaying = false;
    bool chartReward;
    
    void Start () {
        // Clears the shared static flag, which otherwise keeps the value left by an earlier
        // instance.
        AnimationFlag = false;
    }

    /// <summary>
    /// Set by the reward callback and consumed by the next Update, so the reward is processed in
    /// the frame loop rather than inside the callback.
    /// </summary>
    bool getMediationReward;
    
    void Update () {

        UpdateGetMediationReward();


        if (buttonObject != null) {
			// The button follows the shop's availability flag each frame but is always hidden in
			// the Cage scene.
			buttonObject.SetActive(DiamondShop.UnityAdsActive);
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Cage")
                buttonObject.SetActive(false);
        }

        if (loadWindow != null && loadWindow.gameObject.activeSelf) {

            loadWindow.text = "Loading";

            // The dot count is loadCount / 20 + 1, giving 1 to 3 dots; for example, loadCount 45
            // gives 45 / 20 + 1 = 3.
            for (int i=0, n = loadCount / LoadPointFrame + 1; i<n; i++) {
                loadWindow.text += ".";
            }

            loadCount++;
            // Wraps at 60 frames so the dot cycle repeats.
            if (loadCount >= 20 * LoadPointMax) {
                loadCount = 0;
            }

            // Counts down from the limit set in UnityAdsPlay and hides the window when it runs
            // out, even if no show callback has hidden it.
            loadWindowTime -= Time.deltaTime;
            if (loadWindowTime <= 0) {
                loadWindowTime = 0;
                loadWindow.gameObject.SetActive(false);
            }
        }

        if (heartSprite != null && heartSprite.gameObject.activeInHierarchy) {
            // The cast to float avoids integer division: 1 heart out of a maximum of 5 gives 0.2.
            heartPercent = (float)SaveData.instance.data.unityAdsHeartNum / DiamondShop.UnityAdsHeartMaxNum;
            bool aflag = false;

            // The displayed value moves toward the model value by HeartSpeed per frame and is
            // clamped so it never overshoots.
            if (heartDispPercent < heartPercent) {
                aflag = true;
                heartDispPercent += HeartSpeed;
                if (heartDispPercent >= heartPercent) {
                    heartDispPercent = heartPercent;
                }
            }
            else if (heartDispPercent > heartPercent) {
                aflag = true;
                heartDispPercent -= HeartSpeed;
                if (heartDispPercent <= heartPercent) {
                    heartDispPercent = heartPercent;
                }
            }

            // A full gauge grants the item and restarts both values at zero. GetItem also resets
            // the saved count, so the next frame's target is zero as well.
            if (heartDispPercent >= 1) {
                aflag = false;
                heartDispPercent = 0;
                heartPercent = 0;
                GetItem(); // ハートといっぱいになったらアイテムゲット
            }

            heartSprite.fillAmount = heartDispPercent;
            
            if (infoLabel!=null) {
                infoLabel.text = MainManager.Japanese() ? "動画を見ると\nライフが1つ回復するよ！" : "One life is recovered\n when you watch a video";
                infoLabel.height = 60;
            }

            if (restNumLabel!=null) {
                restNumLabel.text = MainManager.Japanese() ? "動画を視聴しますか？" : "Do you watch the video?";
            }

            AnimationFlag = 
                aflag &&
                SaveData.instance.data.unityAdsHeartNum >= DiamondShop.UnityAdsHeartMaxNum;
            if (animationFilter != null)
                animationFilter.SetActive(AnimationFlag);

            // ボタン位置調整
            if (heartSprite.transform.parent.localPosition.y != 10f)
                heartSprite.transform.parent.localPosition = new Vector3(0f, 10f, 0f);
        }

        if (VideoPlaying) {
            MainManager.instance.DisplayFillter = true;
		}
	}

    void OnClick() {
		Show();
    }

    void Show() {
		// The callback is registered before the video is requested, so the reward path is in place
		// when the video ends.
		MainManager.instance.SetVideoRiwardEndAction(GetMediationReward);
		MainManager.instance.ShowVideoRiward();
	}

    void UnityAdsPlay() {
        UnityAdsManager.Show((r) =>
        {
            Debug.Log("Show : " + r);
            if (loadWindow != null)
                loadWindow.gameObject.SetActive(false);

            // Any result other than Failed counts as a view, including skipped videos.
            if (r != UnityEngine.Advertisements.ShowResult.Failed) {
                SendActionCategoryHistory("106");
            }
        });

        if (loadWindow != null) {
            loadWindow.gameObject.SetActive(true);
            // Keeps the loading window up for half a second past UnityAdsManager.TimeLimit unless
            // the show callback hides it first.
            loadWindowTime = UnityAdsManager.TimeLimit + 0.5f;
        }
    }

    void GetItem() {
        
        SaveData.instance.data.unityAdsHeartNum = 0;
        // Update mirrors this flag onto buttonObject, so the button hides from the next frame.
        DiamondShop.UnityAdsActive = false;

        BuyDiamondWindow.GetItem(category, 0, itemNum, 0, true);

        if (getItemWindow != null && getItemSprite != null) {
            BuyDiamondWindow.SetSpriteName(getItemSprite, category);
            getItemWindow.openFlag = true;
        }

        AnimationFlag = false;
        infoWindow.openFlag = false;

        // With this flag set, the touch messages fire here, when the item is granted, instead of
        // after every counted view.
        if (resultTouchMessageGetItemOnly) {
            ResultTouchMessageAction();
        }
    }

    void SendActionCategoryHistory(string actionCategory) {
        if (!resultTouchMessageOnly) {
            // Each counted view adds one heart, and the gauge in Update animates toward the new
            // count.
            SaveData.instance.data.unityAdsHeartNum++;

            JsonOperation json = JsonManager.Create(URL.InsertUserAction,
             "device_id", Global.deviceId,
             "action_state01", DiamondShop.UnityAdsHeartMaxNum.ToString(),
             "action_state02", SaveData.instance.data.unityAdsHeartNum.ToString(),
             "action_state03", SaveData.instance.data.chancePoint.ToString(),
             "user_state01", DiamondShop.UnityAdsDailyDispNum.ToString(),
             "user_state02", (SaveData.instance.data.unityAdsDaily + 1).ToString(),
             "user_state03", SaveData.instance.data.diamondPoint.ToString(),
             "action_category", actionCategory,
             "app_ver", "3"
             );
            json.Start();
        }

        if (!resultTouchMessageGetItemOnly) {
            ResultTouchMessageAction();
        }
        RouletteOperation();
    }

    void ResultTouchMessageAction() {
        if (resultTouchMessage == null) return;
        for (int i=0; i<resultTouchMessage.sendObjects.Count; i++) {
            if (resultTouchMessage.sendObjects[i].sendObject != null) {
                // DontRequireReceiver lets a target that lacks the named method pass without an
                // error; null targets are skipped before the call.
                resultTouchMessage.sendObjects[i].sendObject.SendMessage(
                resultTouchMessage.sendObjects[i].methodName, 
                resultTouchMessage.sendObjects[i].stringParam,
                SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    private void RouletteOperation() {
        if (rouletteFlag) {
            JsonOperation json = JsonManager.Create(URL.InsertUserAction,
                "device_id", Global.deviceId,
                "action_state01", SaveData.instance.data.chancePoint.ToString(),
                "action_state02", SaveData.instance.data.diamondPoint.ToString(),
                "action_category", "107",
                "app_ver", "3"
                );
            json.Start();
        }
    }

    void OnVideoFinished( bool ad_was_shown ) {
        GetAdColony(ad_was_shown);
    }

    void OnV4VCResult(bool ad_was_shown, string name, int amount ) {
        GetAdColony(ad_was_shown);
    }

    void GetAdColony(bool ad_was_shown) {
        // Clearing adColonyShow means repeated callbacks for one show count only once.
        if (ad_was_shown && adColonyShow) {
            adColonyShow = false;
            SendActionCategoryHistory("107");
        }
    }

    void ChartboostReward() {
        chartReward = true;
        // A reward that arrives while the video is still playing is held in chartReward and
        // granted by ChartboostClose instead.
        if (!VideoPlaying) {
            GetChartboostReward();
        }
    }

    void ChartboostClose() {
        // Playback state is cleared before the reward is granted, so Update stops forcing the
        // filter on.
        VideoPlay(false);
        if (chartReward) {
            GetChartboostReward();
        }
    }

    void GetChartboostReward() {
        // Cleared first so a later close does not grant the same reward again.
        chartReward = false;
        SendActionCategoryHistory("110");
    }

    void VideoPlay(bool play) {
        VideoPlaying = play;
        MainManager.instance.DisplayFillter = play;
        MainManager.instance.PauseBGM(play);
        if (play) {
            MainManager.instance.StopSoundAll();
        }
    }

	public void GetMediationReward() {

        // Drops any pending Chartboost reward so it is not counted in addition to this one.
        chartReward = false;


        getMediationReward = true;
    }

    void UpdateGetMediationReward() {
        if (getMediationReward) {
            getMediationReward = false;
            // The category sent is 700 plus the saved daily count; a daily count of 2 sends "702".
            SendActionCategoryHistory((700 + SaveData.instance.data.unityAdsDaily).ToString());
        }
    }
}
