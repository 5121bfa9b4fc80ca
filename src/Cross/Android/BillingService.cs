/*
 * Sends one purchase to the server's ReflectPurchase endpoint, adding the device id, country code
 * and app version code, and returns the started operation so the callbacks or the caller can read
 * the reply.
 */
using System;

namespace Cross.Android {
	/// <summary>
	/// 購入をサーバーで検証して記録する.
	/// </summary>
	public static class BillingService
	{
		public static JsonOperation ReflectPurchase(int? userId, string price, string orderId, string packageName, string productId, long purchaseTime, string purchaseToken,
			int? int01, int? int02, int? int03, int? int04, int? int05, string string01, string string02, string string03, string string04, string string05,
			Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally)
		{
			// Each optional int is sent as its decimal text or as null, and a key whose value is
			// null is left out, so omitted extras and a missing userId are not sent.
			JsonOperation operation = new JsonOperation(JALNEDOR.Url.Purchase("ReflectPurchase"), success, failure, @finally,
				BillingPost.UserId, userId.HasValue ? userId.ToString() : null,
				BillingPost.DeviceId, UserData.DeviceId,
				BillingPost.CountryCode, UserData.CountryCode,
				BillingPost.Price, price,
				BillingPost.OrderId, orderId,
				BillingPost.PackageName, packageName,
				BillingPost.ProductId, productId,
				BillingPost.PurchaseTime, purchaseTime.ToString(),
				BillingPost.PurchaseToken, purchaseToken,
				BillingPost.AppVer, UserData.VersionCode.ToString(),
				BillingPost.Int01, int01.HasValue ? int01.ToString() : null,
				BillingPost.Int02, int02.HasValue ? int02.ToString() : null,
				BillingPost.Int03, int03.HasValue ? int03.ToString() : null,
				BillingPost.Int04, int04.HasValue ? int04.ToString() : null,
				BillingPost.Int05, int05.HasValue ? int05.ToString() : null,
				BillingPost.String01, string01,
				BillingPost.String02, string02,
				BillingPost.String03, string03,
				BillingPost.String04, string04,
				BillingPost.String05, string05);
			operation.Start();
			return operation;
		}
	}
}
