/*
 * Reply for a purchase that the purchase server accepted, naming its product and its transaction.
 */
using System;
using JALNEDOR.Json;

namespace JALNEDOR.Purchase
{
	/// <summary>
	/// 課金サーバーでレシートを確認した購入.
	/// </summary>
	[Serializable]
	public class PurchaseJson : JsonBase
	{
		public string productId;
		public string transactionId;
	}
}
