using System;
using JALNEDOR.Json;

namespace JALNEDOR.Purchase
{
	/// <summary>
	/// 課金サーバーの商品一覧. 並び順の 1 から始まる番号で PurchaseManager.Purchase に渡す.
	/// </summary>
	[Serializable]
	public class ProductJson : JsonBase
	{
		public ProductDto[] productList;
	}

	[Serializable]
	public class ProductDto
	{
		public int id;
		public string productId;
	}
}
