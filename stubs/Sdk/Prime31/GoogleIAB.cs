// Stands in for Prime31's Google Play billing plug-in: the store answers on the next frame; a purchase is cancelled unless BillingStandIn.Paid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class GooglePurchase
	{
		public string orderId;
		public string packageName;
		public string productId;
		public long purchaseTime;
		public string purchaseToken;

		public override string ToString()
		{
			return "<GooglePurchase> ID: " + productId + ", orderId: " + orderId + ", purchaseTime: " + purchaseTime;
		}
	}

	public class GoogleSkuInfo
	{
		public string productId;
		public string price;
	}

	public static class GoogleIAB
	{
		/// <summary>
		/// The key is not read and billing is always reported supported.
		/// </summary>
		public static void init(string publicKey)
		{
			SdkRecord.Add("GoogleIAB.init");
			SdkLoop.Later(GoogleIABManager.BillingSupported);
		}

		public static void queryInventory(string[] skus)
		{
			SdkRecord.Add("GoogleIAB.queryInventory " + string.Join(",", skus));
			SdkLoop.Later(() => GoogleIABManager.QueryInventory(skus));
		}

		public static void purchaseProduct(string sku)
		{
			SdkRecord.Add("GoogleIAB.purchaseProduct " + sku);
			SdkLoop.Later(() => GoogleIABManager.Purchase(sku));
		}

		public static void consumeProduct(string sku)
		{
			SdkRecord.Add("GoogleIAB.consumeProduct " + sku);
			SdkLoop.Later(() => GoogleIABManager.Consume(sku));
		}

		public static void unbindService() { SdkRecord.Add("GoogleIAB.unbindService"); }
		/// <summary>
		/// Does nothing and is not recorded.
		/// </summary>
		public static void enableLogging(bool shouldEnable) { }
		public static void setAutoVerifySignatures(bool shouldVerify) { }
	}

	/// <summary>The plug-in's events and the Play store behind them: purchases stay owned until consumed.</summary>
	public static class GoogleIABManager
	{
		static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

		public static event Action billingSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;
		// Billing is always there and signatures are verified by the plug-in itself, so these are never raised.
#pragma warning disable 67
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
#pragma warning restore 67

		internal static void BillingSupported()
		{
			billingSupportedEvent?.Invoke();
		}

		// The store holds no catalogue here, so no sku details come back.
		internal static void QueryInventory(string[] skus)
		{
			queryInventorySucceededEvent?.Invoke(owned.FindAll(p => Array.IndexOf(skus, p.productId) >= 0), new List<GoogleSkuInfo>());
		}

		internal static void Purchase(string sku)
		{
			if (!BillingStandIn.Paid)
			{
				SdkRecord.Add("GoogleIAB purchase cancelled " + sku);
				purchaseFailedEvent?.Invoke("User canceled.", -1005);
				return;
			}
			// A sku already owned is bought again and listed twice, where the Play store refuses
			// an item until it is consumed.
			GooglePurchase purchase = new GooglePurchase();
			purchase.orderId = "GPA." + Guid.NewGuid().ToString("N");
			purchase.packageName = AndroidJavaObject.packageName;
			purchase.productId = sku;
			purchase.purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			purchase.purchaseToken = Guid.NewGuid().ToString("N");
			// Owned purchases live only in this static list and are gone when the run ends, unlike
			// the Play store's.
			owned.Add(purchase);
			SdkRecord.Add("GoogleIAB purchased " + sku + " " + purchase.orderId);
			purchaseSucceededEvent?.Invoke(purchase);
		}

		internal static void Consume(string sku)
		{
			GooglePurchase purchase = owned.Find(p => p.productId == sku);
			if (purchase == null)
			{
				consumePurchaseFailedEvent?.Invoke("Item not owned: " + sku);
				return;
			}
			owned.Remove(purchase);
			consumePurchaseSucceededEvent?.Invoke(purchase);
		}
	}
}
