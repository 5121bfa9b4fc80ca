// Stands in for Unity IAP (UnityEngine.Purchasing): the store initializes on the next frame; a purchase is cancelled unless BillingStandIn.Paid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined,
		DuplicateTransaction,
		Unknown
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public ProductType type { get; private set; }

		public ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			this.type = type;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public bool availableToPurchase { get; internal set; }
		public string transactionID { get; internal set; }

		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
		}
	}

	public class ProductCollection
	{
		public Product[] all { get; private set; }

		internal ProductCollection(Product[] all)
		{
			this.all = all;
		}

		public Product WithID(string id)
		{
			return Array.Find(all, p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}
	}

	public interface IPurchasingModule
	{
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance()
		{
			return instance;
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			// The modules passed in are not read.
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public interface IExtensionProvider
	{
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void InitiatePurchase(string productId);
		void ConfirmPendingPurchase(Product product);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			SdkRecord.Add("UnityPurchasing.Initialize " + builder.products.Count + " products");
			// Every product is marked purchasable without asking a store, where Unity IAP flags
			// products the store does not know; OnInitializeFailed is never called.
			Store store = new Store(listener, builder.products.ConvertAll(d => new Product(d) { availableToPurchase = true }).ToArray());
			SdkLoop.Later(() => listener.OnInitialized(store, store));
		}

		/// <summary>The Play store behind the controller.</summary>
		class Store : IStoreController, IExtensionProvider
		{
			readonly IStoreListener listener;

			public ProductCollection products { get; private set; }

			public Store(IStoreListener listener, Product[] all)
			{
				this.listener = listener;
				products = new ProductCollection(all);
			}

			public void InitiatePurchase(string productId)
			{
				InitiatePurchase(products.WithID(productId));
			}

			public void InitiatePurchase(Product product)
			{
				SdkRecord.Add("IStoreController.InitiatePurchase " + (product == null ? "null" : product.definition.id));
				SdkLoop.Later(() =>
				{
					if (product == null || !product.availableToPurchase)
					{
						listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
					}
					else if (!BillingStandIn.Paid)
					{
						SdkRecord.Add("Unity IAP purchase cancelled " + product.definition.id);
						listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
					}
					else
					{
						product.transactionID = "GPA." + Guid.NewGuid().ToString("N");
						// ProcessPurchase's result is dropped, so Pending keeps nothing for
						// redelivery, where Unity IAP hands pending purchases back at the next
						// initialization.
						listener.ProcessPurchase(new PurchaseEventArgs(product));
					}
				});
			}

			public void ConfirmPendingPurchase(Product product)
			{
				// Only recorded; nothing was kept pending to confirm.
				SdkRecord.Add("IStoreController.ConfirmPendingPurchase " + product.definition.id);
			}
		}
	}
}
