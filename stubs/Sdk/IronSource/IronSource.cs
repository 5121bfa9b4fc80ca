// Stands in for the ironSource mediation SDK: an initialized ad unit has an ad loaded; a shown ad raises its events on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IronSource
{
	public static IronSource Agent { get; } = new IronSource();

	// the phone's advertising id: a random id of this install
	static readonly string advertiserId = Guid.NewGuid().ToString();

	readonly List<string> adUnits = new List<string>();
	bool rewardedVideoAvailable;
	bool interstitialReady;

	public static string unityVersion()
	{
		return "6.7.12";
	}

	public void reportAppStarted()
	{
		SdkRecord.Add("IronSource.reportAppStarted");
	}

	public string getAdvertiserId()
	{
		// Made once when the class loads, so each run gets a new value.
		return advertiserId;
	}

	public void validateIntegration()
	{
		SdkRecord.Add("IronSource.validateIntegration");
	}

	public void init(string appKey, params string[] adUnits)
	{
		SdkRecord.Add("IronSource.init " + appKey + " " + string.Join(",", adUnits));
		foreach (string adUnit in adUnits)
		{
			if (!this.adUnits.Contains(adUnit))
			{
				this.adUnits.Add(adUnit);
				if (adUnit == IronSourceAdUnits.REWARDED_VIDEO)
				{
					SdkLoop.Later(() => { rewardedVideoAvailable = true; IronSourceEvents.RewardedVideoAvailabilityChanged(true); });
				}
			}
		}
	}

	public void onApplicationPause(bool isPaused)
	{
		SdkRecord.Add("IronSource.onApplicationPause " + isPaused);
	}

	public bool isRewardedVideoAvailable()
	{
		return rewardedVideoAvailable;
	}

	public void showRewardedVideo()
	{
		SdkRecord.Add("IronSource.showRewardedVideo");
		if (!rewardedVideoAvailable)
		{
			SdkLoop.Later(() => IronSourceEvents.RewardedVideoShowFailed(new IronSourceError(509, "Show Fail - No ads to show")));
			return;
		}
		// Availability stays true after a show and no availability event follows, so every call
		// plays; the SDK reports false while it loads the next video. The reward is always this
		// fixed placement, not one set up for the app.
		SdkLoop.Later(() => IronSourceEvents.RewardedVideoWatched(new IronSourcePlacement("Virtual Item", 1)));
	}

	public bool isInterstitialReady()
	{
		return interstitialReady;
	}

	public void loadInterstitial()
	{
		SdkRecord.Add("IronSource.loadInterstitial");
		if (adUnits.Contains(IronSourceAdUnits.INTERSTITIAL))
		{
			SdkLoop.Later(() => { interstitialReady = true; IronSourceEvents.InterstitialReady(); });
		}
		else
		{
			SdkLoop.Later(() => IronSourceEvents.InterstitialLoadFailed(new IronSourceError(510, "Load Fail - Interstitial is not initialized")));
		}
	}

	public void showInterstitial()
	{
		SdkRecord.Add("IronSource.showInterstitial");
		if (!interstitialReady)
		{
			SdkLoop.Later(() => IronSourceEvents.InterstitialShowFailed(new IronSourceError(509, "Show Fail - No ads to show")));
			return;
		}
		interstitialReady = false;
		SdkLoop.Later(IronSourceEvents.InterstitialWatched);
	}
}

public class IronSourceConfig
{
	public static IronSourceConfig Instance { get; } = new IronSourceConfig();

	public void setClientSideCallbacks(bool status)
	{
		SdkRecord.Add("IronSourceConfig.setClientSideCallbacks " + status);
	}
}

public static class IronSourceAdUnits
{
	public const string REWARDED_VIDEO = "rewardedvideo";
	public const string INTERSTITIAL = "interstitial";
}

public class IronSourcePlacement
{
	readonly string rewardName;
	readonly int rewardAmount;

	public IronSourcePlacement(string rewardName, int rewardAmount)
	{
		this.rewardName = rewardName;
		this.rewardAmount = rewardAmount;
	}

	public string getRewardName() { return rewardName; }
	public int getRewardAmount() { return rewardAmount; }
}

public class IronSourceError
{
	readonly int code;
	readonly string description;

	public IronSourceError(int code, string description)
	{
		this.code = code;
		this.description = description;
	}

	public int getCode() { return code; }
	public string getDescription() { return description; }
}

// Nobody taps an ad here and interstitials give no reward, so those events are never raised.
#pragma warning disable 67

/// <summary>The SDK's events; the stand-in raises them as the native side would.</summary>
public static class IronSourceEvents
{
	public static event Action onInterstitialAdReadyEvent;
	public static event Action<IronSourceError> onInterstitialAdLoadFailedEvent;
	public static event Action onInterstitialAdShowSucceededEvent;
	public static event Action<IronSourceError> onInterstitialAdShowFailedEvent;
	public static event Action onInterstitialAdClickedEvent;
	public static event Action onInterstitialAdOpenedEvent;
	public static event Action onInterstitialAdClosedEvent;
	public static event Action onInterstitialAdRewardedEvent;
	public static event Action onRewardedVideoAdOpenedEvent;
	public static event Action onRewardedVideoAdClosedEvent;
	public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
	public static event Action onRewardedVideoAdStartedEvent;
	public static event Action onRewardedVideoAdEndedEvent;
	public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
	public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
	public static event Action<IronSourcePlacement> onRewardedVideoAdClickedEvent;

	internal static void RewardedVideoAvailabilityChanged(bool available)
	{
		onRewardedVideoAvailabilityChangedEvent?.Invoke(available);
	}

	internal static void RewardedVideoWatched(IronSourcePlacement placement)
	{
		// All five events fire together on one frame in this order, where the SDK spreads them
		// over the video's playback.
		onRewardedVideoAdOpenedEvent?.Invoke();
		onRewardedVideoAdStartedEvent?.Invoke();
		onRewardedVideoAdEndedEvent?.Invoke();
		onRewardedVideoAdRewardedEvent?.Invoke(placement);
		onRewardedVideoAdClosedEvent?.Invoke();
	}

	internal static void RewardedVideoShowFailed(IronSourceError error)
	{
		onRewardedVideoAdShowFailedEvent?.Invoke(error);
	}

	internal static void InterstitialReady()
	{
		onInterstitialAdReadyEvent?.Invoke();
	}

	internal static void InterstitialLoadFailed(IronSourceError error)
	{
		onInterstitialAdLoadFailedEvent?.Invoke(error);
	}

	internal static void InterstitialWatched()
	{
		// Opened, show succeeded and closed fire together on one frame, with no ad on screen.
		onInterstitialAdOpenedEvent?.Invoke();
		onInterstitialAdShowSucceededEvent?.Invoke();
		onInterstitialAdClosedEvent?.Invoke();
	}

	internal static void InterstitialShowFailed(IronSourceError error)
	{
		onInterstitialAdShowFailedEvent?.Invoke(error);
	}
}
