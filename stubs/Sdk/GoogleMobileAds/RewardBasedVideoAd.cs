// Stands in for the Google Mobile Ads SDK's rewarded video (GoogleMobileAds.Api, old API): a requested ad loads on the next frame; shown, it rewards and closes on the next frame.
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class Reward : EventArgs
	{
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
	}

	public class RewardBasedVideoAd
	{
		public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;
		// Every request loads here, so a failure is never raised.
#pragma warning disable 67
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
#pragma warning restore 67

		bool loaded;

		public void LoadAd(AdRequest request, string adUnitId)
		{
			SdkRecord.Add("RewardBasedVideoAd.LoadAd " + adUnitId);
			SdkLoop.Later(() => loaded = true);
		}

		public void Show()
		{
			SdkRecord.Add("RewardBasedVideoAd.Show");
			if (!loaded)
			{
				return;
			}
			loaded = false;
			SdkLoop.Later(() =>
			{
				OnAdRewarded?.Invoke(this, new Reward());
				OnAdClosed?.Invoke(this, EventArgs.Empty);
			});
		}
	}
}
