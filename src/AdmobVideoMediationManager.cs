/*
 * Loads and shows an AdMob rewarded video through the shared RewardBasedVideoAd instance, after
 * configuring AdColony with one zone. Awake triggers the first load, and each close or load
 * failure requests a new ad, so another ad is queued after every use. Callers register a reward
 * callback with SetAction and start playback with Show, and the callback runs when the ad reports
 * a reward. OnDisable detaches the three handlers.
 */
using UnityEngine;
using System;
using AdColony;
using GoogleMobileAds.Api;






public class AdmobVideoMediationManager : MonoBehaviour {
    public string adMob_AdUnitId;
    public string adMob_AdUnitId_iOS;

    /// <summary>
    /// Holds the instance returned by RewardBasedVideoAd.Instance; if that is null, no ad is loaded
    /// and Show does nothing.
    /// </summary>
    RewardBasedVideoAd rewardBasedVideo;


    /// <summary>
    /// SetAction replaces this callback rather than adding to it; while it is null, a reward is
    /// ignored.
    /// </summary>
    private System.Action rewardedAction;
    void Awake()
    {
        AdColony.AdColony.Configure("version:3.4.1,store:google",
            AdColonyManager.AppId,
            // Listing all zones associated with your app will allow
            // you to use all loaded interstitial ads with your app.
            AdColonyManager.ZoneId);
        RequestRewardBasedVideo();
    }

    private void RequestRewardBasedVideo()
    {
        string adUnitId = adMob_AdUnitId;

        rewardBasedVideo = GoogleMobileAds.Api.RewardBasedVideoAd.Instance;

        AdRequest request = new AdRequest.Builder().Build();

        if (rewardBasedVideo != null)
        {
            rewardBasedVideo.LoadAd(request, adUnitId);

            // Removing each handler before adding it keeps a single subscription per event,
            // because this method runs again after every close or failure.
            rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;

            rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoRewardedClosed;
            rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoRewardedClosed;

            rewardBasedVideo.OnAdFailedToLoad -= HandleRewardBasedVideoRewardedFailed;
            rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoRewardedFailed;
        }

    }


    void OnDisable() 
    {
        if ( rewardBasedVideo != null)
        {
            rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoRewardedClosed;
            rewardBasedVideo.OnAdFailedToLoad -= HandleRewardBasedVideoRewardedFailed;
        }
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        if (rewardedAction != null)
        {
            rewardedAction();
        }
    }

    public void HandleRewardBasedVideoRewardedClosed(object sender, EventArgs args)
    {

        RequestRewardBasedVideo();
    }

    public void HandleRewardBasedVideoRewardedFailed(object sender, AdFailedToLoadEventArgs args)
    {
        RequestRewardBasedVideo();
    }

    public void Show()
    {
        if (rewardBasedVideo != null)
        {
            rewardBasedVideo.Show();
        }
    }

    public void SetAction(System.Action action)
    {
        rewardedAction = action;
    }
}
