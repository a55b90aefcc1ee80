// Stand-in for the Unity IAP product types (UnityEngine.Purchasing): products with definition, metadata, receipt and transaction id, and the store's event and result types.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// In this stub the definition holds only the id; Unity's ProductDefinition also carries the
	/// store-specific id and the product type.
	/// </summary>
	public class ProductDefinition
	{
		public string id { get; private set; }

		public ProductDefinition(string id)
		{
			this.id = id;
		}
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; private set; }
		public string localizedTitle { get; private set; }
		public string localizedDescription { get; private set; }
		public string isoCurrencyCode { get; private set; }
		public decimal localizedPrice { get; private set; }

		public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
		{
			localizedPriceString = priceString;
			localizedTitle = title;
			localizedDescription = description;
			isoCurrencyCode = currencyCode;
			this.localizedPrice = localizedPrice;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get; private set; }
		public string transactionID { get; internal set; }
		public string receipt { get; internal set; }

		internal Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase)
		{
			this.definition = definition;
			this.metadata = metadata;
			this.availableToPurchase = availableToPurchase;
		}
	}

	public class ProductCollection
	{
		Product[] products;

		internal ProductCollection(Product[] products)
		{
			this.products = products;
		}

		public Product[] all
		{
			get { return products; }
		}

		public Product WithID(string id)
		{
			return System.Array.Find(products, p => p.definition.id == id);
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

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown
	}

	public enum PurchaseFailureReason
	{
		ProductUnavailable,
		PaymentDeclined,
		DuplicateTransaction
	}

	/// <summary>
	/// Only Complete exists in this stub; Unity IAP also has Pending, for purchases the app
	/// confirms later.
	/// </summary>
	public enum PurchaseProcessingResult
	{
		Complete
	}

	[System.Serializable]
	public class UnifiedReceipt
	{
		public string Store;
		public string TransactionID;
		public string Payload;
	}

	[System.Serializable]
	public class UnityChannelPurchaseReceipt
	{
		public string storeSpecificId;
		public string transactionId;
		public string orderQueryToken;
	}
}
