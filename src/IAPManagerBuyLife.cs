/*
 * Sells the life upgrade and the beginner pack through Unity IAP, separately from the coin shop.
 * It keeps its own static store controller: OnEnable clears it and InitializePurchasing starts a
 * new initialization. After that, OnInitialized fills the life and starter-pack price labels that
 * Start showed from GameSetting's cache. buyIAPs checks for a connection, picks the product from
 * the clicked button's name and starts the purchase; the store then calls ProcessPurchase, and
 * addCoinGem grants hearts or coins and gems and moves the game screen on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IAPManagerBuyLife : MonoBehaviour, IStoreListener
{
        /// <summary>
        /// Static and separate from IAPManager's controller; it is null until OnInitialized runs
        /// and is reset on every OnEnable.
        /// </summary>
        private static IStoreController m_StoreController;
        private static IExtensionProvider m_StoreExtensionProvider;

        /// <summary>
        /// Currency code of the last available product seen in OnInitialized.
        /// </summary>
        string _Currency;

        /// <summary>
        /// Prices of available products in the controller's order; entry 0 goes to the life label
        /// and entry 1 to the starter pack.
        /// </summary>
        List<string> localPriceArray = new List<string>();

        /// <summary>
        /// Optional labels: every write to them is null-checked.
        /// </summary>
        public Text lifePrice;
        public Text lifeCurrency;

        public Text numberLife;
        /// <summary>
        /// Hidden after the life upgrade is bought; unlike the labels, it is not null-checked.
        /// </summary>
        public GameObject buttonBuy;

        /// <summary>
        /// Also marks a starter-pack popup: after a beginner pack purchase, addCoinGem destroys
        /// this GameObject when this label is assigned.
        /// </summary>
        public Text startPackPrice;

        public static IAPManagerBuyLife instance { get; set; }

        private void Awake()
        {
            instance = this;

        }

        /// <summary>
        /// Cached life prices are shown only when there is a connection, using cached index 10. The
        /// starter-pack label always gets the cached currency and cached index 9, joined by a
        /// space.
        /// </summary>
        void Start()
        {
            if (SkeletonIRVExample.HasInternet())
            {
                if (lifeCurrency)
                {
                    lifeCurrency.text = GameSetting.IAP_Currency;
                }

                if (lifePrice)
                {
                    lifePrice.text = GameSetting.localPriceArray[10];
                }
            }

            // bat mua IAP
            if (startPackPrice)
            {
                startPackPrice.text = GameSetting.IAP_Currency + " " + GameSetting.localPriceArray[9];
            }

            if (m_StoreController == null)
            {

            }
            else
            {

            }

        }


        /// <summary>
        /// Clearing the controller forces a new initialization each time the object is enabled.
        /// </summary>
        void OnEnable()
        {
            m_StoreController = null;
            InitializePurchasing();
        }

        #region Purchasing

        // ham khoi tao cua IAP

        //Setup
        public void InitializePurchasing()
        {
            if (IsInitialized())
            {
                return;
            }

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            // Both products are non-consumable, one-time purchases.
            builder.AddProduct("com.cookinggames.cookingparadise.upgradelifes", ProductType.NonConsumable);
            builder.AddProduct("com.cookinggames.cookingparadise.beginnerpack", ProductType.NonConsumable);

            builder.AddProduct(kProductIDSubscription, ProductType.Subscription, new IDs()
            {
              { kProductNameAppleSubscription, AppleAppStore.Name },
              { kProductNameGooglePlaySubscription, GooglePlay.Name },
            });

            // The result arrives asynchronously in OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }


        private bool IsInitialized()
        {
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        // ham mua IAP
        public void buyIAPs(string name)
        {
            SoundManager.instance.SoundButtonClick();

            // Without a connection, a popup is shown and no purchase is attempted.
            if (!SkeletonIRVExample.HasInternet())
            {
                GameSetting.showNoInternetPopup();
                return;
            }

            // Uses the clicked button's name, not the name argument; any other name buys nothing.
            switch (EventSystem.current.currentSelectedGameObject.name)
            {
                case "ButtonBuy":
                    BuyProductID("com.cookinggames.cookingparadise.upgradelifes");
                    break;

                case "btnBuyStarterPack":
                    BuyProductID("com.cookinggames.cookingparadise.beginnerpack");
                    break;
            }
        }

        /// <summary>
        /// Applies a purchase. The life upgrade sets the visible count to 5, adds 5 hearts, stores
        /// the is_buy_life and BoostShopHeart flags and refreshes the top bar when one exists.
        /// </summary>
        public void addCoinGem(string name)
        {
            switch (name)
            {
                case "com.cookinggames.cookingparadise.upgradelifes":
                    if (numberLife)
                    {
                        numberLife.text = "5";
                    }
                    buttonBuy.SetActive(false);
                    PlayerPrefs.SetInt("is_buy_life", 1);
                    SoundManager.instance.Sound_BuyIAP();
                    PlayerPrefs.SetInt("BoostShopHeart", 1);
                    GameConstan.AddHeart(5);
                    if (TopBarMap.instance)
                    {
                        TopBarMap.instance.updateHeart();
                    }
                    break;

                case "com.cookinggames.cookingparadise.beginnerpack":
                    GameConstan.AddCoin(4000);
                    GameConstan.AddGem(25);
                    PlayerPrefs.SetInt("is_buy_starter_pack", 1);
                    SoundManager.instance.Sound_BuyIAP();
                    if (startPackPrice)
                    {
                        // Destroy takes effect at the end of the frame, so the rest of this case
                        // still runs.
                        Destroy(gameObject);
                    }

                    // When the win panel is open, GameWin runs again; otherwise, when the lose
                    // panel is open, the game returns to the map.
                    if (GameManage.instance && GameManage.instance._gameWin.activeInHierarchy)
                    {
                        GameManage.instance.GameWin();
                    }
                    else if (GameManage.instance && GameManage.instance._gameLose.activeInHierarchy)
                    {
                        GameLost.intance.BackMap();
                    }
                    break;
            }
        }

        /// <summary>
        /// Entry point for callers that pass the product id directly.
        /// </summary>
        public void BuyProductWithID(string id)
        {
            BuyProductID(id);
        }

        /// <summary>
        /// Unregistered or unavailable ids are only logged; otherwise the outcome comes back
        /// through ProcessPurchase or OnPurchaseFailed.
        /// </summary>
        void BuyProductID(string productId)
        {
            if (IsInitialized())
            {
                Product product = m_StoreController.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product id : '{0}'", product.definition.id));

                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }


        /// <summary>
        /// Handles Apple platforms only; restored purchases arrive through ProcessPurchase.
        /// </summary>
        public void RestorePurchases()
        {
            if (!IsInitialized())
            {
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
            {
                Debug.Log("RestorePurchases started ...");

                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                apple.RestoreTransactions((result) =>
                {
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
            }
            else
            {
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }


        #region IStoreListener

        /// <summary>
        /// Stores the controller and extensions, then collects prices from the available products.
        /// If fewer than two are available, reading entry 1 throws when startPackPrice is set; with
        /// none available, entry 0 throws when lifePrice is set.
        /// </summary>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;

            foreach (var product in controller.products.all)
            {
                if (product.availableToPurchase)
                {
                    _Currency = product.metadata.isoCurrencyCode;
                    localPriceArray.Add(product.metadata.localizedPrice.ToString());
                }
            }

            if (lifeCurrency)
            {
                lifeCurrency.text = _Currency;
            }

            if (lifePrice)
            {
                lifePrice.text = localPriceArray[0];
            }


            // bat mua IAP
            if (startPackPrice)
            {
                startPackPrice.text = _Currency + " " + localPriceArray[1];
            }
        }


        /// <summary>
        /// Only logs; purchases then stop at the IsInitialized check.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }


        /// <summary>
        /// Matches the purchased id with an ordinal comparison. Complete is returned in every case,
        /// so Unity IAP finishes the transaction even for an unknown id, which is only logged.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            if (String.Equals(args.purchasedProduct.definition.id.ToString(), "com.cookinggames.cookingparadise.upgradelifes", StringComparison.Ordinal))
            {
                Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
                addCoinGem("com.cookinggames.cookingparadise.upgradelifes");
            }
            else if (String.Equals(args.purchasedProduct.definition.id.ToString(), "com.cookinggames.cookingparadise.beginnerpack", StringComparison.Ordinal))
            {
                Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
                addCoinGem("com.cookinggames.cookingparadise.beginnerpack");
            }
            else
            {
                Debug.Log(args.purchasedProduct.definition.id);
                Debug.Log("Error no product !");
            }

            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // Logs the store-specific id and reason; no reward is granted.
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        }


        #endregion


        #endregion

        //billing in app Purchases
        public static string kProductIDConsumable = "consumable";
        public static string kProductIDNonConsumable = "nonconsumable";
        /// <summary>
        /// Cross-store id of the subscription registered in InitializePurchasing; these fields can
        /// follow their use, since declaration order does not matter for members of a class.
        /// </summary>
        public static string kProductIDSubscription = "subscription";

        /// <summary>
        /// Store-specific subscription ids for Apple and Google Play, both set to the same string.
        /// </summary>
        static private string kProductNameAppleSubscription = "com.cookinggames.cookingparadise";
        static private string kProductNameGooglePlaySubscription = "com.cookinggames.cookingparadise";

    }
