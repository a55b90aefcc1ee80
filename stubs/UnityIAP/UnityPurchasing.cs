// Stand-in for UnityPurchasing and the store it reaches (Unity IAP): no billing service; every purchase is declined (PaymentDeclined) unless a test sets StandInStore.PayNextPurchase, which lets exactly the next purchase through to ProcessPurchase.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product, string payload);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}

	public interface IUnityChannelExtensions
	{
		string GetLastPurchaseError();
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
	}

	public static class StandInStore
	{
		// Stand-in only: set by a test's own call; lets the next purchase be paid, then falls back.
		public static bool PayNextPurchase;

		internal static int transactions;
	}

	public static class UnityPurchasing
	{
		// Products of the builder that the default catalog prices are offered; others are listed but unavailable.
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder.products.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			List<ProductCatalogItem> catalog = new List<ProductCatalogItem>(ProductCatalog.LoadDefaultCatalog().allProducts);
			List<Product> products = new List<Product>();
			foreach (ProductDefinition definition in builder.products)
			{
				ProductCatalogItem item = catalog.Find(c => c.id == definition.id);
				// In this stub the price string is always a dollar sign with two invariant
				// decimals, whatever the currency; in Unity IAP it is the localized string the
				// store sends.
				ProductMetadata metadata = (item != null)
					? new ProductMetadata("$" + item.price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture), item.title, item.description, item.isoCurrencyCode, item.price)
					: new ProductMetadata(string.Empty, string.Empty, string.Empty, string.Empty, 0m);
				products.Add(new Product(definition, metadata, item != null));
			}
			StoreController controller = new StoreController(listener, new ProductCollection(products.ToArray()));
			// In this stub the listener is called before Initialize returns; Unity IAP calls it
			// back later, once the store has answered.
			listener.OnInitialized(controller, controller);
		}

		class StoreController : IStoreController, IExtensionProvider, IUnityChannelExtensions
		{
			IStoreListener listener;
			string lastError = string.Empty;

			public ProductCollection products { get; private set; }

			public StoreController(IStoreListener listener, ProductCollection products)
			{
				this.listener = listener;
				this.products = products;
			}

			/// <summary>
			/// In this stub the payload is ignored, the listener's result from ProcessPurchase is
			/// unused, and failures are reported before the call returns; Unity IAP reports
			/// purchase results asynchronously.
			/// </summary>
			public void InitiatePurchase(Product product, string payload)
			{
				if (product == null || !product.availableToPurchase)
				{
					Fail(product, PurchaseFailureReason.ProductUnavailable);
					return;
				}
				if (!StandInStore.PayNextPurchase)
				{
					Fail(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				StandInStore.PayNextPurchase = false;
				product.transactionID = "standin." + (++StandInStore.transactions);
				product.receipt = Newtonsoft.Json.JsonConvert.SerializeObject(new UnifiedReceipt { Store = "StandInStore", TransactionID = product.transactionID, Payload = string.Empty });
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}

			void Fail(Product product, PurchaseFailureReason reason)
			{
				lastError = "{\"error\":\"" + reason + "\"}";
				listener.OnPurchaseFailed(product, reason);
			}

			public T GetExtension<T>()
			{
				return (this is T) ? (T)(object)this : default(T);
			}

			public string GetLastPurchaseError()
			{
				return lastError;
			}
		}
	}
}
