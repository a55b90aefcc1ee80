/*
 * Sets up Unity IAP from the default product catalog, maps numeric shop indices to store product
 * IDs through a fixed prefix, and hands purchase results back to the caller or straight to the
 * player's gem balance. Init registers the index-to-gem table once and starts store setup. On
 * Android with the UnityChannel store selected, IAP initialization waits for StoreService to
 * initialize; on every other platform and store it runs at once. Purchase moves the shared static
 * state from Ready to Purchase, keeps the caller's callback and starts the store purchase. The
 * store listener answers through ProcessPurchase or OnPurchaseFailed, and both end in SetReady,
 * which clears the callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Store;

namespace Ire
{
	public class InAppPurchaseMgr
	{
		/// <summary>
		/// Joined with a numeric index to form a store product ID, and stripped again by
		/// ProductIDToIndex, so every catalog ID the shop sells must be this prefix followed by
		/// digits.
		/// </summary>
		const string prefix = "com.mivafen.animus.";
		/// <summary>
		/// Init runs only while the state is None, and Purchase is accepted only while it is Ready.
		/// </summary>
		enum Process 
		{
			None = 0,
			Init,
			Ready,
			Purchase,
		}
		/// <summary>
		/// Assigned only in InAppStoreListener.OnInitialized, so it stays null until the store has
		/// initialized; PurchaseUnityIAP and GetLocalizedPrice check for that.
		/// </summary>
		private static IStoreController m_Controller;
		private static IUnityChannelExtensions m_UnityChannelExtensions;

		private static bool m_IsGooglePlayStoreSelected;
		private static bool m_IsUnityChannelSelected;

		// Transaction ID of the last purchase obtained from purchase callback
		private static string m_LastTransactionID;

		/// <summary>
		/// Set true just before InitiatePurchase and cleared in ProcessPurchase and
		/// OnPurchaseFailed, so a second purchase cannot start while one is pending.
		/// </summary>
		private static bool m_PurchaseInProgress;
		/// <summary>
		/// Changed only by the UnityChannel login callbacks; on every other store it stays false,
		/// so PurchaseUnityIAP logs its login warning on each purchase.
		/// </summary>
		private static bool m_IsLoggedIn;

		/// <summary>
		/// Filled by JsonUtility from the text of GetLastPurchaseError, so the field names have to
		/// match the JSON keys exactly.
		/// </summary>
		[Serializable]
		public class UnityChannelPurchaseError
		{
			public string error;
			public UnityChannelPurchaseInfo purchaseInfo;
		}

		[Serializable]
		public class UnityChannelPurchaseInfo
		{
			public string productCode;
			public string gameOrderId;
			public string orderQueryToken;
		}

		/// <summary>
		/// Forwards each ILoginListener callback to a delegate; the delegates are called without a
		/// null check, so each one must be assigned before its callback can fire.
		/// </summary>
		private class UnityChannelLoginHandler : ILoginListener
		{
			internal Action initializeSucceededAction;
			internal Action<string> initializeFailedAction;
			internal Action<UserInfo> loginSucceededAction;
			internal Action<string> loginFailedAction;

			public void OnInitialized()
			{
				initializeSucceededAction();
			}

			public void OnInitializeFailed(string message)
			{
				initializeFailedAction(message);
			}

			public void OnLogin(UserInfo userInfo)
			{
				loginSucceededAction(userInfo);
			}

			public void OnLoginFailed(string message)
			{
				loginFailedAction(message);
			}
		}

		private static UnityChannelLoginHandler unityChannelLoginHandler;

		private static InAppStoreListener StoreListener = new InAppStoreListener();

		/// <summary>
		/// Builds the IAP configuration, records which Android store is active, registers every
		/// catalog product, then either initializes IAP directly or after UnityChannel has
		/// initialized.
		/// </summary>
		private static void InitStoreStatus()
		{
			GameCore.LogDebug("============== InitStoreStatus() ");
			var module = StandardPurchasingModule.Instance();
			// The FakeStore supports: no-ui (always succeeding), basic ui (purchase pass/fail), and
			// developer ui (initialization, purchase, failure code setting). These correspond to
			// the FakeStoreUIMode Enum values passed into StandardPurchasingModule.useFakeStoreUIMode.
			module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

			// Turn on Microsoft IAP Mock Billing Mode for testing
			var builder = ConfigurationBuilder.Instance(module);
			builder.Configure<IMicrosoftConfiguration>().useMockBillingSystem = true;

			// Both flags are false on every platform other than Android; m_IsUnityChannelSelected
			// decides the login path below and the extra receipt and error logging in the
			// listener.
			m_IsGooglePlayStoreSelected =
				Application.platform == RuntimePlatform.Android && module.appStore == AppStore.GooglePlay;
			m_IsUnityChannelSelected =
				Application.platform == RuntimePlatform.Android && module.appStore == AppStore.XiaomiMiPay;

			builder.Configure<IUnityChannelConfiguration>().fetchReceiptPayloadOnPurchase = false;

			// Define products from the default catalog.
			var catalog = ProductCatalog.LoadDefaultCatalog();
			foreach (var product in catalog.allProducts)
			{
				// A product with store-specific IDs is registered with that IDs map; a product
				// without them is registered under its catalog id for every store.
				if (product.allStoreIDs.Count > 0)
				{
					var ids = new IDs();
					foreach (var storeID in product.allStoreIDs)
					{
						GameCore.LogDebug("Store Id : " + storeID.id + ", store : " + storeID.store.ToString());
						ids.Add(storeID.id, storeID.store);
					}
					GameCore.LogDebug("Product Id : " + product.id + ", type : " + product.type.ToString());
					builder.AddProduct(product.id, product.type, ids);
				}
				else
				{
					GameCore.LogDebug("Product Id : " + product.id + ", type : " + product.type.ToString());
					builder.AddProduct(product.id, product.type);
				}
			}

			// Kept as a delegate that captures the finished builder, so it can run at once or
			// later from the UnityChannel initialize callback.
			Action initializeUnityIap = () => {
				// Now we're ready to initialize Unity IAP.
				GameCore.LogDebug("========= initializeUnityIap () delegate ==========");
				UnityPurchasing.Initialize(StoreListener, builder);
			};

			if (m_IsUnityChannelSelected) {
				// Prepare the login parameters.
				var appInfo = new AppInfo {
					appId = "YOUR_APP_ID",
					appKey = "YOUR_APP_KEY",
					clientId = "YOUR_CLIENT_ID",
					clientKey = "YOUR_CLIENT_KEY",
					debug = false,
				};

				unityChannelLoginHandler = new UnityChannelLoginHandler();

				unityChannelLoginHandler.initializeFailedAction = (string message) => {
					GameCore.LogError("Failed to initialize and login to UnityChannel: " + message);
				};

				unityChannelLoginHandler.initializeSucceededAction = () => {
					// Called when StoreService has been successfully initialized,
					// you can now safely invoke UnityChannelPurchasing.Initialize in the callback.
					GameCore.LogDebug("Succeeded to initialize and login to UnityChannel");
					initializeUnityIap();
				};

				// Call StoreService.Initialize to initialize the AppStore.
				StoreService.Initialize(appInfo, unityChannelLoginHandler);

				// A successful login marks the user as logged in and puts the manager back into
				// Ready with its callbacks cleared.
				unityChannelLoginHandler.loginSucceededAction = (UserInfo userInfo) => {
					m_IsLoggedIn = true;
					GameCore.LogDebug(Util.sb.AppendFormat(
						"Succeeded logging into UnityChannel. channel {0}, userId {1} ",
						userInfo.channel,
						userInfo.userId
					).ToString());
					// Util.sb is a shared builder, so it is emptied after each use; otherwise the
					// next AppendFormat would add to this message.
					Util.sb.Remove(0, Util.sb.Length);

					SetReady();
				};

				unityChannelLoginHandler.loginFailedAction = (string message) => {
					m_IsLoggedIn = false;
					GameCore.LogError("Failed logging into UnityChannel. " + message);
				};

				StoreService.Login(unityChannelLoginHandler);
			} else {
				// initializeUnityIap directly.
				initializeUnityIap();
			}
		}

		/// <summary>
		/// Returns without starting anything when a purchase is pending, when the store has not
		/// initialized, or when the ID is unknown; failing the login check only logs a warning.
		/// </summary>
		static public void PurchaseUnityIAP (string productID) 
		{
			if (m_PurchaseInProgress) {
				GameCore.LogDebug("Please wait, purchase in progress");
				return;
			}

			if (m_Controller == null) {
				GameCore.LogError("Purchasing is not initialized");
				return;
			}

			if (m_Controller.products.WithID(productID) == null) {
				GameCore.LogError("No product has id " + productID);
				return;
			}

			if (!m_IsLoggedIn) {
				GameCore.LogWarning("Purchase notifications will not be forwarded server-to-server. Login incomplete.");
			}
			GameCore.LogDebug("Purchase Unity IAP Proudct : " + productID.ToString());
			m_PurchaseInProgress = true;
			m_Controller.InitiatePurchase(m_Controller.products.WithID(productID), "aDemoDeveloperPayload");
		}

		/// <summary>
		/// Returns the live index-to-gem dictionary itself, so any change a caller makes also
		/// changes what SuccessPurchase grants.
		/// </summary>
		public static Dictionary<int, int> GetProducts()
		{
			return products;
		}
		public static void Init()
		{
			if(curProcess != Process.None )
				return;
			GameCore.LogDebug("============== Add Product ");
			// Registers three shop indices with their gem rewards; the price argument is not
			// stored anywhere.
			AddProduct(125101, 150, 0.99f );
			AddProduct(125102, 500, 2.99f );
			AddProduct(125103, 2000, 9.99f );
			GameCore.LogDebug("============== End Product");

			InitStoreStatus();
			SetReady();
			GameCore.LogDebug("InAppPurchaseMgr Init");
		}
		static void AddProduct( int index,  int reward_gem, float price )
		{
			// A repeated index is logged as an error, and the first reward stays in place.
			if(!products.ContainsKey(index))
				products.Add(index, reward_gem);
			else
				GameCore.LogError("already added product " + index );
		}

		static string IndexToProductID(int index)
		{
			return Util.AppendString(prefix, index);
		}
		/// <summary>
		/// Convert.ToInt32 throws on what is left after removing the prefix when it is not an
		/// integer, so a product ID without the prefix and digits fails here.
		/// </summary>
		static int ProductIDToIndex(string product_id)
		{
			return Convert.ToInt32(product_id.Replace(prefix, string.Empty));
		}
		/// <summary>
		/// Clearing both callbacks means a purchase that completes with no caller waiting is
		/// granted straight to the player in SuccessPurchase.
		/// </summary>
		static void SetReady()
		{
			onSuccessPurchase = null;
			onFailedPurchase = null;
			curProcess = Process.Ready;
		}

		private static Process curProcess = Process.None;
		private static Dictionary<int, int> products = new Dictionary<int, int>();
		/// <summary>
		/// Returns an empty string when the store has not initialized or the index has no matching
		/// product.
		/// </summary>
		public static string GetLocalizedPrice( int index )
		{
			if(m_Controller != null)
			{
				var product = m_Controller.products.WithID(IndexToProductID(index));
				if(product != null)
				{
					return product.metadata.localizedPriceString;
				}
				else
				{
					GameCore.LogError("cant find product index "+ index );
				}
			}
			return string.Empty;
		}
		/// <summary>
		/// One receiver serves as both callbacks: it gets the gem count on success and -1 on
		/// failure, e.g. index 125102 succeeds with 500.
		/// </summary>
		public static void Purchase(int index, Action<int> receiver)
		{
			if(curProcess != Process.Ready)
				return;
			GameCore.LogDebug("InAppPurchaseMgr Purchase "+ index );
			curProcess = Process.Purchase;
			onSuccessPurchase = receiver;
			onFailedPurchase = receiver;
			string productID = IndexToProductID(index);
			PurchaseUnityIAP (productID);
		}

		/// <summary>
		/// Moves to Ready only when the result reports success; a failure is just logged.
		/// </summary>
		static void OnStoreKitInitComplete(SA.Common.Models.Result result) {
			if(result.IsSucceeded)
			{
				SetReady();
				GameCore.LogDebug("InAppPurchaseMgr OnStoreKitInitComplete Success");
			}
			else
			{
				GameCore.LogError("InAppPurchaseMgr OnStoreKitInitComplete Fail");
			}
		}

		private static Action<int> onSuccessPurchase = null;
		private static Action<int> onFailedPurchase = null;
		/// <summary>
		/// Turns the product ID back into an index and looks up its gem reward; an index that is
		/// not in the table grants nothing, but the state still returns to Ready.
		/// </summary>
		public static void SuccessPurchase(string product_id)
		{
			GameCore.LogDebug(" ====== Succeeded Purchase product id : " + product_id);
			int index = ProductIDToIndex(product_id);
			if(products.ContainsKey(index))
			{
				if(onSuccessPurchase != null)
				{
					// UI Shop
					onSuccessPurchase(products[index]);
				}
				else
				{
					// Currency is set up before AddGem, so a purchase delivered before the player
					// has initialized still adds its gems.
					if(!Player.Instance.IsInitialize)
					{
						Player.Instance.InitCurrency();
					}
					Player.Instance.AddGem(products[index]);
					// Writes the new gem total and saves it at once, so the granted gems are
					// stored even if the game stops right after.
					SaveDataMgr.WriteUserData<int>("UserGem", Player.Instance.Gem );
					SaveDataMgr.SaveUserData();
					HudWorldMng.GetActionCurrency();
				}
				GameCore.LogDebug("InAppPurchaseMgr SuccessPurchase " + product_id );
			}
			SetReady();
		}
		private class InAppStoreListener: IStoreListener {
			/// <summary>
			/// Storing the controller here is what lets PurchaseUnityIAP and GetLocalizedPrice
			/// work; the loop only logs the products that can be bought.
			/// </summary>
			public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
			{
				m_Controller = controller;
				m_UnityChannelExtensions = extensions.GetExtension<IUnityChannelExtensions>();

				GameCore.LogDebug("Available items:");
				foreach (var item in controller.products.all)
				{
					if (item.availableToPurchase)
					{
						GameCore.LogDebug(string.Join(" - ",
							new[] {
							item.metadata.localizedTitle,
							item.metadata.localizedDescription,
							item.metadata.isoCurrencyCode,
							item.metadata.localizedPrice.ToString(),
							item.metadata.localizedPriceString,
							item.transactionID,
							item.receipt
							}));
					}
				}
			}

			public void OnInitializeFailed(InitializationFailureReason error)
			{
				GameCore.LogDebug("Billing failed to initialize!");
				switch (error)
				{
				case InitializationFailureReason.AppNotKnown:
					GameCore.LogError("Is your App correctly uploaded on the relevant publisher console?");
					break;
				case InitializationFailureReason.PurchasingUnavailable:
					// Ask the user if billing is disabled in device settings.
					GameCore.LogDebug("Billing disabled!");
					break;
				case InitializationFailureReason.NoProductsAvailable:
					// Developer configuration error; check product metadata.
					GameCore.LogDebug("No products available for purchase!");
					break;
				}
			}

			/// <summary>
			/// The -1 tells a waiting shop caller that no gems were granted; when the UnityChannel
			/// store is selected, its last error JSON is read only for logging.
			/// </summary>
			public void OnPurchaseFailed(UnityEngine.Purchasing.Product item, PurchaseFailureReason r)
			{
				GameCore.LogDebug("Purchase failed: " + item.definition.id);
				GameCore.LogDebug(r.ToString());
				if (onFailedPurchase != null)
				{
					onFailedPurchase(-1);
				}
				if (m_IsUnityChannelSelected) {
					var lastError = m_UnityChannelExtensions.GetLastPurchaseError();
					var errorData = JsonUtility.FromJson<UnityChannelPurchaseError>(lastError);
					if (errorData != null && errorData.purchaseInfo != null) {
						var info = errorData.purchaseInfo;
						GameCore.LogDebug(Util.sb.AppendFormat(
							"UnityChannel purchaseInfo: productCode = {0}, gameOrderId = {1}, orderQueryToken = {2}",
							info.productCode,
							info.gameOrderId,
							info.orderQueryToken
						).ToString());
						Util.sb.Remove(0, Util.sb.Length);
					}

					// When a purchase failure occurred, it is possible that Unity channel returned DuplicateTransaction.
					// This usually indicates that the purchase is completed, but due to network error we didn't get the response.
					if (r == PurchaseFailureReason.DuplicateTransaction && errorData != null && errorData.error != null && errorData.error.Equals("DuplicateTransaction")) {
						GameCore.LogDebug("Duplicate transaction detected, unlock this item");
					}
				}
				// Clearing the flag and the state here allows the next purchase to begin.
				m_PurchaseInProgress = false;
				SetReady();
			}

			/// <summary>
			/// Logs the receipt, clears the pending flag, grants the reward through SuccessPurchase
			/// and returns Complete, so Unity IAP needs no further confirmation for this
			/// transaction.
			/// </summary>
			public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
			{
				GameCore.LogDebug("Purchase OK: " + e.purchasedProduct.definition.id);
				GameCore.LogDebug("Receipt: " + e.purchasedProduct.receipt);
				m_LastTransactionID = e.purchasedProduct.transactionID;
				m_PurchaseInProgress = false;

				if (m_IsUnityChannelSelected) {
					// Unity IAP wraps the receipt; for UnityChannel, the store's own receipt JSON
					// sits in Payload, which is parsed a second time.
					var unifiedReceipt = JsonUtility.FromJson<UnifiedReceipt>(e.purchasedProduct.receipt);
					if (unifiedReceipt != null && !string.IsNullOrEmpty(unifiedReceipt.Payload)) {
						var unityChannelReceipt = JsonUtility.FromJson<UnityChannelPurchaseReceipt>(unifiedReceipt.Payload);

						GameCore.LogDebug(Util.sb.AppendFormat(
							"UnityChannel receipt: storeSpecificId = {0}, transactionId = {1}, orderQueryToken = {2}",
							unityChannelReceipt.storeSpecificId,
							unityChannelReceipt.transactionId,
							unityChannelReceipt.orderQueryToken
						).ToString());
						Util.sb.Remove(0, Util.sb.Length);
					}
				}

				InAppPurchaseMgr.SuccessPurchase(e.purchasedProduct.definition.id);
				return PurchaseProcessingResult.Complete;
			}
		}
	}
}
