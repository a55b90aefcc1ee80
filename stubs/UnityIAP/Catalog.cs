// Stand-in for the Unity IAP product catalog (UnityEngine.Purchasing): the default catalog holds the game's three gem packs with their store prices.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class ProductCatalogItem
	{
		public string id;
		public ProductType type;
		public string title;
		public string description;
		public decimal price;
		public string isoCurrencyCode = "USD";
		List<StoreID> storeIDs = new List<StoreID>();

		public ICollection<StoreID> allStoreIDs
		{
			get { return storeIDs; }
		}
	}

	public class ProductCatalog
	{
		List<ProductCatalogItem> products = new List<ProductCatalogItem>();

		public ICollection<ProductCatalogItem> allProducts
		{
			get { return products; }
		}

		/// <summary>
		/// In this stub the catalog is three fixed consumables built in code, unlike Unity IAP,
		/// whose LoadDefaultCatalog reads the catalog the project keeps as a resource.
		/// </summary>
		public static ProductCatalog LoadDefaultCatalog()
		{
			ProductCatalog catalog = new ProductCatalog();
			catalog.Add("com.mivafen.animus.125101", "150 Gems", 0.99m);
			catalog.Add("com.mivafen.animus.125102", "500 Gems", 2.99m);
			catalog.Add("com.mivafen.animus.125103", "2000 Gems", 9.99m);
			return catalog;
		}

		void Add(string id, string title, decimal price)
		{
			products.Add(new ProductCatalogItem { id = id, type = ProductType.Consumable, title = title, description = "A pack of " + title.ToLowerInvariant() + ".", price = price });
		}
	}
}
