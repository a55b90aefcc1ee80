// Stand-in for the Unity IAP configuration types (UnityEngine.Purchasing): module, builder and store ids; they only record the products the caller adds.
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
	public interface IPurchasingModule
	{
	}
}

namespace UnityEngine.Purchasing
{
	public enum AppStore
	{
		NotSpecified,
		GooglePlay,
		XiaomiMiPay
	}

	public enum FakeStoreUIMode
	{
		StandardUser
	}

	public enum ProductType
	{
		Consumable
	}

	public interface IMicrosoftConfiguration
	{
		bool useMockBillingSystem { get; set; }
	}

	public interface IUnityChannelConfiguration
	{
		bool fetchReceiptPayloadOnPurchase { get; set; }
	}

	// The stand-in store is no app store: appStore is NotSpecified.
	public class StandardPurchasingModule : IPurchasingModule
	{
		public FakeStoreUIMode useFakeStoreUIMode { get; set; }
		public AppStore appStore { get; private set; }

		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class IDs
	{
		internal readonly Dictionary<string, string> storeToId = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (string store in stores)
				storeToId[store] = id;
		}
	}

	public class StoreID
	{
		public string store;
		public string id;

		public StoreID(string store, string id)
		{
			this.store = store;
			this.id = id;
		}
	}

	public class ConfigurationBuilder : IMicrosoftConfiguration, IUnityChannelConfiguration
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public bool useMockBillingSystem { get; set; }
		public bool fetchReceiptPayloadOnPurchase { get; set; }

		public static ConfigurationBuilder Instance(IPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		/// <summary>
		/// In this stub the builder casts itself, so only IMicrosoftConfiguration and
		/// IUnityChannelConfiguration work and any other T throws InvalidCastException; in Unity
		/// IAP the store modules supply the configuration.
		/// </summary>
		public T Configure<T>()
		{
			return (T)(object)this;
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			return AddProduct(id, type, null);
		}

		/// <summary>
		/// In this stub the type and the store ids are dropped and only the id is kept, unlike
		/// Unity IAP, which keeps both for the stores.
		/// </summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			products.Add(new ProductDefinition(id));
			return this;
		}
	}
}
