/*
 * Sells the coin and gem packs through Unity IAP and shows their local prices in the shop. On each
 * enable the shared static store controller is cleared, and InitializePurchasing registers seven
 * products plus a subscription. Unity IAP answers asynchronously through OnInitialized, which
 * stores the controller and extension provider and overwrites the price labels that Start first
 * filled from GameSetting's cached values. A button click goes through buyIAPs and BuyProductID to
 * InitiatePurchase, and the store then calls ProcessPurchase, which passes the product id to
 * addCoinGem to grant the reward. Purchases can only start once OnInitialized has run.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IAPManager : MonoBehaviour, IStoreListener
{
		/// <summary>
		/// Static, so it is shared by every IAPManager instance; it is null until OnInitialized
		/// runs and is reset to null on each OnEnable.
		/// </summary>
		private static IStoreController m_StoreController;
		/// <summary>
		/// Set together with the controller in OnInitialized; IsInitialized needs both to be
		/// non-null.
		/// </summary>
		private static IExtensionProvider m_StoreExtensionProvider;

		public static string kProductIDConsumable = "consumable";
		public static string kProductIDNonConsumable = "nonconsumable";
		/// <summary>
		/// Cross-store product id of the subscription registered in InitializePurchasing.
		/// </summary>
		public static string kProductIDSubscription = "subscription";

		/// <summary>
		/// Store-specific subscription ids for the App Store and Google Play; InitializePurchasing
		/// maps both to the cross-store id above.
		/// </summary>
		private static string kProductNameAppleSubscription = "com.cookinggames.cookingparadise";
		private static string kProductNameGooglePlaySubscription = "com.cookinggames.cookingparadise";

		/// <summary>
		/// Six currency labels; Start and OnInitialized write indexes 0 to 5, so an array with
		/// fewer elements throws.
		/// </summary>
		public Text[] arrayCurrencyText;
		/// <summary>
		/// Six price labels: indexes 0 to 2 for the coin packs and 3 to 5 for the bundle packs.
		/// </summary>
		public Text[] arrayPriceText;

		string[] arrayCurrency;
		/// <summary>
		/// ISO currency code of the last available product seen in OnInitialized; every currency
		/// label shows this one value.
		/// </summary>
		string _Currency;
		/// <summary>
		/// Localized prices of available products, appended in the order the controller lists them;
		/// OnInitialized reads entries 0 to 5.
		/// </summary>
		List<string> localPriceArray = new List<string>();
		public Text startPackPrice;

		/// <summary>
		/// Set in Awake, so it refers to the most recently awoken IAPManager.
		/// </summary>
		public static IAPManager instance
		{
				get;
				set;
		}

		private void Awake()
		{
				instance = this;

		}

		/// <summary>
		/// Shows the prices cached in GameSetting so the shop has values before the store replies;
		/// OnInitialized later replaces them. Labels 4 and 5 both read cached entry 7, so the
		/// cached list must hold at least eight entries.
		/// </summary>
		void Start()
		{
				// buy coins
				for (int i = 0; i < 6; i++) {
						arrayCurrencyText [i].text = GameSetting.IAP_Currency;
				}

				arrayPriceText [0].text = GameSetting.localPriceArray [3];
				arrayPriceText [1].text = GameSetting.localPriceArray [4];
				arrayPriceText [2].text = GameSetting.localPriceArray [5];
				// buy pack price
				arrayPriceText [3].text = GameSetting.localPriceArray [6];
				arrayPriceText [4].text = GameSetting.localPriceArray [7];
				arrayPriceText [5].text = GameSetting.localPriceArray [7];



				if (m_StoreController == null) {
				} else {

				}
		}

		/// <summary>
		/// Unity runs OnEnable before Start. Clearing the controller makes IsInitialized false, so
		/// every enable starts a fresh UnityPurchasing.Initialize instead of reusing the earlier
		/// session.
		/// </summary>
		void OnEnable()
		{
				m_StoreController = null;
				InitializePurchasing();
		}

		// ham khoi tao cua IAP

		//Setup
		public void InitializePurchasing()
		{
				// Stops repeated public calls once both the controller and the extension provider
				// exist.
				if (IsInitialized()) {
						return;
				}
				var builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());

				// The ids registered here must match the strings in buyIAPs, addCoinGem and
				// ProcessPurchase character for character, since every comparison is ordinal.
				builder.AddProduct ("ccom.cookinggames.cookingparadise.2500coins", ProductType.Consumable);
				builder.AddProduct ("com.cookinggames.cookingparadise.4500coins", ProductType.Consumable);
				builder.AddProduct ("com.cookinggames.cookingparadise.10000coins", ProductType.Consumable);
				builder.AddProduct ("com.cookinggames.cookingparadise.kitchenpack", ProductType.Consumable);
				builder.AddProduct ("com.cookinggames.cookingparadise.restaurantpack", ProductType.Consumable);
				builder.AddProduct ("com.cookinggames.cookingparadise.megachefpack", ProductType.Consumable);
				// Registered as non-consumable, so the store treats it as a one-time purchase.
				builder.AddProduct ("com.cookinggames.cookingparadise.beginnerpack", ProductType.NonConsumable);

				// IDs maps each store-specific id to its store name; both stores use the same
				// string here.
				builder.AddProduct (kProductIDSubscription, ProductType.Subscription, new IDs () {
						{ kProductNameAppleSubscription, AppleAppStore.Name },
						{ kProductNameGooglePlaySubscription, GooglePlay.Name },
				});

				// Asynchronous: the result arrives in OnInitialized or OnInitializeFailed, and
				// buying before then only logs a failure.
				UnityPurchasing.Initialize (this, builder);
		}


		private bool IsInitialized()
		{
				return m_StoreController != null && m_StoreExtensionProvider != null;
		}

		// ham mua IAP
		public void buyIAPs(string name)
		{
				SoundManager.instance.SoundButtonClick();

				// The name argument is never read; the product is chosen from the name of the
				// GameObject the EventSystem has selected, which is the button just clicked.
				// Button names differ from product ids, for example "500Coins" buys the 2500-coin
				// product, and a name with no case buys nothing.
				switch (EventSystem.current.currentSelectedGameObject.name) {

				case "500Coins":
						BuyProductID ("ccom.cookinggames.cookingparadise.2500coins");
						break;
				case "3000Coins":
						BuyProductID ("com.cookinggames.cookingparadise.4500coins");
						break;
				case "6000Coins":
						BuyProductID ("com.cookinggames.cookingparadise.10000coins");
						break;
				case "juniorpack":
						BuyProductID ("com.cookinggames.cookingparadise.kitchenpack");
						break;
				case "masterpack":
						BuyProductID ("com.cookinggames.cookingparadise.restaurantpack");
						break;
				case "sounspack":
						BuyProductID ("com.cookinggames.cookingparadise.megachefpack");
						break;
				case "btnBuyStarterPack":
						BuyProductID ("com.cookinggames.cookingparadise.beginnerpack");
						break;
				}
		}

		/// <summary>
		/// Grants the reward for a purchased product id. For example, restaurantpack adds 100000
		/// coins and 1000 gems and plays the purchase sound. An id with no case grants nothing but
		/// still reaches the flag below.
		/// </summary>
		public void addCoinGem(string name)
		{

				switch (name) {


				case "ccom.cookinggames.cookingparadise.2500coins":
						GameConstan.AddCoin (2500);
						SoundManager.instance.Sound_BuyIAP ();
						break;
				case "com.cookinggames.cookingparadise.4500coins":
						GameConstan.AddCoin (4500);
						SoundManager.instance.Sound_BuyIAP ();
						break;
				case "com.cookinggames.cookingparadise.10000coins":
						GameConstan.AddCoin (10000);
						SoundManager.instance.Sound_BuyIAP ();
						break;
				case "com.cookinggames.cookingparadise.kitchenpack":
						GameConstan.AddCoin (50000);
						GameConstan.AddGem (500);
						SoundManager.instance.Sound_BuyIAP ();
						break;
				case "com.cookinggames.cookingparadise.restaurantpack":
						GameConstan.AddCoin (100000);
						GameConstan.AddGem (1000);
						SoundManager.instance.Sound_BuyIAP ();
						break;
				case "com.cookinggames.cookingparadise.megachefpack":
						GameConstan.AddCoin (200000);
						GameConstan.AddGem (1000);
						SoundManager.instance.Sound_BuyIAP ();
						break;
				case "com.cookinggames.cookingparadise.beginnerpack":
						GameConstan.AddCoin (4000);
						GameConstan.AddGem (25);
						// Records the one-time beginner pack purchase.
						PlayerPrefs.SetInt ("is_buy_starter_pack", 1);
						SoundManager.instance.Sound_BuyIAP ();
						break;
				}

				// Set after every call, whether or not a case matched.
				PlayerPrefs.SetInt ("buyAnyThing", 1);

		}

		/// <summary>
		/// Public entry for callers that already know the product id, skipping the button-name
		/// lookup.
		/// </summary>
		public void BuyProductWithID (string id)
		{
				BuyProductID (id);
		}

		/// <summary>
		/// Looks the product up among those registered at initialization. An unregistered id gives
		/// null, and an unavailable product is refused; both cases are only logged.
		/// InitiatePurchase returns at once, and the outcome comes back through ProcessPurchase or
		/// OnPurchaseFailed.
		/// </summary>
		void BuyProductID(string productId)
		{
				if (IsInitialized ()) {
						Product product = m_StoreController.products.WithID (productId);

						if (product != null && product.availableToPurchase) {
								Debug.Log (string.Format ("Purchasing product id : '{0}'", product.definition.id));

								m_StoreController.InitiatePurchase (product);
						} else {
								Debug.Log ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
						}
				} else {
						Debug.Log ("BuyProductID FAIL. Not initialized.");
				}
		}

		/// <summary>
		/// Only Apple platforms are handled. Restored transactions are delivered again through
		/// ProcessPurchase, and the callback here only reports whether the restore request
		/// finished.
		/// </summary>
		public void RestorePurchases()
		{

				if (!IsInitialized ()) {
						Debug.Log ("RestorePurchases FAIL. Not initialized.");
						return;
				}

				// RestorePurchases chi hien thi tren IOS
				if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
						Debug.Log ("RestorePurchases started ...");

						var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions> ();
						apple.RestoreTransactions ((result) => {
								Debug.Log ("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
						});
				} else {
						Debug.Log ("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
				}
		}


		#region IStoreListener

		/// <summary>
		/// Called once the store is ready. It collects the ISO code and localized price of each
		/// available product, then fills label i with entry i of the list. For example, if only
		/// four products are available, the list has four entries, so reading entry 4 throws and
		/// labels 4 and 5 keep Start's cached values.
		/// </summary>
		public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
		{
				m_StoreController = controller;
				m_StoreExtensionProvider = extensions;

				foreach (var product in controller.products.all) {
						if (product.availableToPurchase) {
								_Currency = product.metadata.isoCurrencyCode;
								localPriceArray.Add(product.metadata.localizedPrice.ToString());
						}
				}


				for (int i = 0; i < 6; i++) {
						arrayCurrencyText [i].text = _Currency;
				}

				arrayPriceText [0].text = localPriceArray [0];
				arrayPriceText [1].text = localPriceArray [1];
				arrayPriceText [2].text = localPriceArray [2];
				// buy pack price
				arrayPriceText [3].text = localPriceArray [3];
				arrayPriceText [4].text = localPriceArray [4];
				arrayPriceText [5].text = localPriceArray [5];

		}


		/// <summary>
		/// Only logs; the controller stays null, so later purchase and restore calls stop at their
		/// IsInitialized checks.
		/// </summary>
		public void OnInitializeFailed(InitializationFailureReason error)
		{
				Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
		}


		/// <summary>
		/// Matches the purchased id with an ordinal comparison and hands the same string to
		/// addCoinGem. Returning Complete tells Unity IAP the transaction is finished so it is not
		/// delivered again, and this also happens for ids that match no branch.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{
				if (String.Equals(args.purchasedProduct.definition.id, "com.cookinggames.cookingparadise.5gems", StringComparison.Ordinal))
				{
						Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
						addCoinGem("com.cookinggames.cookingparadise.5gems");
				}
				else if (String.Equals(args.purchasedProduct.definition.id, "com.cookinggames.cookingparadise.45gems", StringComparison.Ordinal))
				{
						Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
						addCoinGem("com.cookinggames.cookingparadise.45gems");
				}
				else if (String.Equals(args.purchasedProduct.definition.id, "com.cookinggames.cookingparadise.100gems", StringComparison.Ordinal))
				{
						Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
						addCoinGem("com.cookinggames.cookingparadise.100gems");
				}
				else if (String.Equals(args.purchasedProduct.definition.id, "ccom.cookinggames.cookingparadise.2500coins", StringComparison.Ordinal))
				{
						Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
						addCoinGem("ccom.cookinggames.cookingparadise.2500coins");
				}
				else if (String.Equals(args.purchasedProduct.definition.id, "com.cookinggames.cookingparadise.4500coins", StringComparison.Ordinal))
				{
						Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
						addCoinGem("com.cookinggames.cookingparadise.4500coins");
				}
				else if (String.Equals(args.purchasedProduct.definition.id, "com.cookinggames.cookingparadise.10000coins", StringComparison.Ordinal))
				{
						Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
						addCoinGem("com.cookinggames.cookingparadise.10000coins");
				}
				else if (String.Equals(args.purchasedProduct.definition.id, "com.cookinggames.cookingparadise.kitchenpack", StringComparison.Ordinal))
				{
						Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
						addCoinGem("com.cookinggames.cookingparadise.kitchenpack");
				}
				else if (String.Equals(args.purchasedProduct.definition.id, "com.cookinggames.cookingparadise.restaurantpack", StringComparison.Ordinal))
				{
						Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
						addCoinGem("com.cookinggames.cookingparadise.restaurantpack");
				}
				else if (String.Equals(args.purchasedProduct.definition.id, "com.cookinggames.cookingparadise.megachefpack", StringComparison.Ordinal))
				{
						Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
						addCoinGem("com.cookinggames.cookingparadise.megachefpack");
				}
				else if (String.Equals(args.purchasedProduct.definition.id, "com.cookinggames.cookingparadise.beginnerpack", StringComparison.Ordinal))
				{
						Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
						addCoinGem("com.cookinggames.cookingparadise.beginnerpack");
				}
				else
				{
						Debug.Log("Error no product !");
				}

				return PurchaseProcessingResult.Complete;
		}

		/// <summary>
		/// Logs the store-specific id and the reason; no reward is granted and nothing is retried.
		/// </summary>
		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
				Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		}


		#endregion


}
