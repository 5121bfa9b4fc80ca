// Stands in for the Tapjoy SDK (TapjoyUnity): it connects on the next frame; each view of its offer wall completes one offer worth one point.
using System;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		const string CurrencyName = "Points";

		static bool connected;
		static int balance;

		public static event Action OnConnectSuccess;
		// The connection always succeeds here.
#pragma warning disable 67
		public static event Action OnConnectFailure;
#pragma warning restore 67
		public static event Action<string, int> OnGetCurrencyBalanceResponse;
		public static event Action<string> OnGetCurrencyBalanceResponseFailure;
		public static event Action<string, int> OnSpendCurrencyResponse;
		public static event Action<string> OnSpendCurrencyResponseFailure;

		// The game connects automatically at start, as Tapjoy's scene component does.
		static Tapjoy()
		{
			SdkLoop.Later(() =>
			{
				connected = true;
				SdkRecord.Add("Tapjoy connected");
				OnConnectSuccess?.Invoke();
			});
		}

		public static void GetCurrencyBalance()
		{
			SdkRecord.Add("Tapjoy.GetCurrencyBalance");
			SdkLoop.Later(() =>
			{
				if (!connected)
				{
					OnGetCurrencyBalanceResponseFailure?.Invoke("Tapjoy is not connected");
					return;
				}
				OnGetCurrencyBalanceResponse?.Invoke(CurrencyName, balance);
			});
		}

		public static void SpendCurrency(int amount)
		{
			SdkRecord.Add("Tapjoy.SpendCurrency " + amount);
			SdkLoop.Later(() =>
			{
				if (!connected || amount > balance)
				{
					OnSpendCurrencyResponseFailure?.Invoke(connected ? "Balance too low" : "Tapjoy is not connected");
					return;
				}
				balance -= amount;
				OnSpendCurrencyResponse?.Invoke(CurrencyName, balance);
			});
		}

		public static void TrackEvent(string name, long value)
		{
			SdkRecord.Add("Tapjoy.TrackEvent " + name + " " + value);
		}

		internal static void CompleteOffer(int points)
		{
			balance += points;
			SdkRecord.Add("Tapjoy offer completed +" + points);
		}
	}

	public class TJPlacement
	{
		public static event Action<TJPlacement> OnRequestSuccess;
		// Content is always found here.
#pragma warning disable 67
		public static event Action<TJPlacement, string> OnRequestFailure;
#pragma warning restore 67
		public static event Action<TJPlacement> OnContentShow;
		public static event Action<TJPlacement> OnContentDismiss;

		readonly string name;
		bool ready;

		TJPlacement(string name)
		{
			this.name = name;
		}

		public static TJPlacement CreatePlacement(string placementName)
		{
			return new TJPlacement(placementName);
		}

		public void RequestContent()
		{
			SdkRecord.Add("TJPlacement.RequestContent " + name);
			SdkLoop.Later(() =>
			{
				ready = true;
				OnRequestSuccess?.Invoke(this);
			});
		}

		public bool IsContentReady()
		{
			return ready;
		}

		public void ShowContent()
		{
			SdkRecord.Add("TJPlacement.ShowContent " + name);
			if (!ready)
			{
				return;
			}
			ready = false;
			SdkLoop.Later(() =>
			{
				OnContentShow?.Invoke(this);
				Tapjoy.CompleteOffer(1);
				SdkLoop.Later(() => OnContentDismiss?.Invoke(this));
			});
		}
	}
}
