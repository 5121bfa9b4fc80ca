// Stands in for the Tapjoy SDK (TapjoyUnity): it connects once a run; each view of its offer wall completes one offer worth one point.
using System;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		const string CurrencyName = "Points";

		static SdkLoop connection;
		static int balance;
		static Action onConnectSuccess;

		public static event Action OnConnectSuccess
		{
			add { onConnectSuccess += value; Connect(); }
			remove { onConnectSuccess -= value; }
		}

		public static event Action<string, int> OnGetCurrencyBalanceResponse;
		public static event Action<string, int> OnSpendCurrencyResponse;
		public static event Action<string> OnSpendCurrencyResponseFailure;
		// The connection always succeeds here.
#pragma warning disable 67
		public static event Action OnConnectFailure;
		public static event Action<string> OnGetCurrencyBalanceResponseFailure;
#pragma warning restore 67

		// The game connects once a run, as Tapjoy's scene component does at start: here on the frame after it is
		// first touched. A new run's user has no points yet.
		static void Connect()
		{
			if (connection != null)
			{
				return;
			}
			connection = SdkLoop.Later(() =>
			{
				balance = 0;
				SdkRecord.Add("Tapjoy connected");
				onConnectSuccess?.Invoke();
			});
		}

		public static void GetCurrencyBalance()
		{
			Connect();
			SdkRecord.Add("Tapjoy.GetCurrencyBalance");
			SdkLoop.Later(() => OnGetCurrencyBalanceResponse?.Invoke(CurrencyName, balance));
		}

		public static void SpendCurrency(int amount)
		{
			Connect();
			SdkRecord.Add("Tapjoy.SpendCurrency " + amount);
			SdkLoop.Later(() =>
			{
				if (amount > balance)
				{
					OnSpendCurrencyResponseFailure?.Invoke("Balance too low");
					return;
				}
				balance -= amount;
				OnSpendCurrencyResponse?.Invoke(CurrencyName, balance);
			});
		}

		public static void TrackEvent(string name, long value)
		{
			Connect();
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
