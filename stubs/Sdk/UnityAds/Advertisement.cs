// Stands in for Unity Ads (UnityEngine.Advertisements): an ad is ready the frame after Initialize; a shown ad finishes on the next frame.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public bool pause { get; set; }
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		static bool loaded;

		public static bool isInitialized { get; private set; }
		public static bool isShowing { get; private set; }

		public static void Initialize(string gameId, bool testMode)
		{
			SdkRecord.Add("Advertisement.Initialize " + gameId + " " + testMode);
			isInitialized = true;
			SdkLoop.Later(() => loaded = true);
		}

		public static bool isReady()
		{
			return loaded && !isShowing;
		}

		public static void Show(string placementId, ShowOptions showOptions)
		{
			SdkRecord.Add("Advertisement.Show " + placementId);
			Action<ShowResult> callback = showOptions == null ? null : showOptions.resultCallback;
			if (!isReady())
			{
				callback?.Invoke(ShowResult.Failed);
				return;
			}
			isShowing = true;
			SdkLoop.Later(() =>
			{
				isShowing = false;
				// Every shown ad ends Finished; Skipped never occurs, and showOptions.pause is not
				// read.
				callback?.Invoke(ShowResult.Finished);
			});
		}
	}
}
