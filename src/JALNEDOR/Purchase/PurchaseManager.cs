/*
 * Wraps Unity IAP through one static instance. Initialize fetches the product list from the
 * purchase server, registers every product as consumable and starts UnityPurchasing, and the store
 * callbacks report to the stored listener. IsInitialized moves from None to Initializing and then
 * to Complete or Failed; from Failed, a later Initialize tries again. Each purchase is held
 * pending until the server verifies its transaction.
 */
using JALNEDOR.Json;
using UnityEngine.Purchasing;

namespace JALNEDOR.Purchase
{
	/// <summary>
	/// Unity IAP の窓口. 商品一覧は課金サーバーから取り、購入はサーバーでレシートを確認してから listener に返す.
	/// </summary>
	public class PurchaseManager : IStoreListener
	{
		public enum InitializeStatus
		{
			None,
			Initializing,
			Complete,
			Failed,
		}

		public static InitializeStatus IsInitialized { get; private set; }

		private static readonly PurchaseManager instance = new PurchaseManager();

		private IPurchaseListener listener;
		private string userId;
		private ProductJson productJson;
		private IStoreController controller;

		/// <summary>
		/// 初期化. 済んでいればすぐ、初期化中ならその終わりに listener.OnInitializeSeccess を呼ぶ.
		/// </summary>
		public static void Initialize(IPurchaseListener listener, string userId)
		{
			// The listener and userId are replaced even during initialisation, so the latest
			// caller receives the pending result.
			instance.listener = listener;
			instance.userId = userId;
			if (IsInitialized == InitializeStatus.Initializing)
			{
				return;
			}
			if (IsInitialized == InitializeStatus.Complete)
			{
				listener.OnInitializeSeccess(instance.productJson);
				return;
			}
			IsInitialized = InitializeStatus.Initializing;
			new JsonController<ProductJson>(Url.Purchase("LoadProductList"), instance.LoadProductListSuccess, instance.Failed, "userId", userId);
		}

		/// <summary>
		/// 購入.
		/// </summary>
		/// <param name="productIndex">ProductJson.productList の 1 から始まる番号</param>
		public static void Purchase(int productIndex)
		{
			// productIndex starts at 1, so 1 buys productList[0]; this needs Complete, because
			// only initialisation sets controller and productJson.
			instance.controller.InitiatePurchase(instance.productJson.productList[productIndex - 1].productId);
		}

		private void LoadProductListSuccess(ProductJson json)
		{
			productJson = json;
			ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			for (int i = 0; i < json.productList.Length; i++)
			{
				builder.AddProduct(json.productList[i].productId, ProductType.Consumable);
			}
			UnityPurchasing.Initialize(this, builder);
		}

		private void Failed()
		{
			// A failed product list request is reported as NoProductsAvailable, through the same
			// path as a store failure.
			OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
		}

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			this.controller = controller;
			IsInitialized = InitializeStatus.Complete;
			listener.OnInitializeSeccess(productJson);
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			IsInitialized = InitializeStatus.Failed;
			listener.OnInitializeFailed(error.ToString());
		}

		/// <summary>
		/// ストアで払われた購入はサーバーがレシートを認めてから渡し、ストアに完了を伝える.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			Product product = e.purchasedProduct;
			new JsonController<PurchaseJson>(Url.Purchase("VerifyReceipt"), json =>
			{
				controller.ConfirmPendingPurchase(product);
				listener.OnPurchaseSeccess(json);
			}, () => listener.OnPurchaseFailed("receipt rejected: " + product.definition.id),
				"userId", userId, "productId", product.definition.id, "transactionId", product.transactionID);
			// Returning Pending keeps the transaction open; it is confirmed only after the server
			// accepts the receipt, and a rejected receipt leaves it unconfirmed.
			return PurchaseProcessingResult.Pending;
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
		{
			listener.OnPurchaseFailed(reason.ToString());
		}
	}
}
