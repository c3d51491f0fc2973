/*
 * Handles the starter pack purchase through Unity IAP, with its own listener and its own static
 * store connection. On enable it registers the pack and a subscription, then starts
 * initialization. Start shows a cached price from GameSetting, and OnInitialized replaces it with
 * the pack's live localized price. A purchase passes from buyIAPs to BuyProductID, then through
 * the store to ProcessPurchase, which grants the pack through addCoinGem and removes this object.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class IAPManagerStarterPack : MonoBehaviour, IStoreListener
{
    public Text startPackPrice;

    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        // The label is optional. Every write to it is guarded by this check, which is false for a
        // missing or destroyed reference, so the price is then simply not shown.
        if (startPackPrice)
        {
            // Reads index 9 of the cached price list, so that list needs at least ten entries.
            startPackPrice.text = GameSetting.IAP_Currency + " " + GameSetting.localPriceArray[9];
        }

    }
    public static IAPManagerStarterPack instance { get; set; }
    #region InApppurchase
    static IStoreController m_StoreController; // The Unity Purchasing system.
    static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    public static string kProductIDConsumable = "consumable";
    public static string kProductIDNonConsumable = "nonconsumable";
    public static string kProductIDSubscription = "subscription";
    private static string kProductNameAppleSubscription = "com.galnobex.cookingparadise";
    private static string kProductNameGooglePlaySubscription = "com.galnobex.cookingparadise";


    void OnEnable()
    {
        // Clearing the controller forces a fresh initialization on every enable, as in the gem
        // manager.
        m_StoreController = null;
        InitializePurchasing();
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // Registered as non-consumable, so the store keeps it as owned once bought, and Apple
        // platforms can restore it.
        builder.AddProduct("com.galnobex.cookingparadise.beginnerpack", ProductType.NonConsumable);

        builder.AddProduct (kProductIDSubscription, ProductType.Subscription, new IDs
			{
				{ kProductNameAppleSubscription, AppleAppStore.Name },
				{ kProductNameGooglePlaySubscription, GooglePlay.Name }
			});

        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public void buyIAPs()
    {

        // Takes no argument and always requests the starter pack.
        BuyProductID("com.galnobex.cookingparadise.beginnerpack");
    }

    public void addCoinGem()
    {
        // Grants 4000 coins and 25 gems and records the purchase in PlayerPrefs under
        // is_buy_starter_pack. Destroy takes effect at the end of the frame, so the sound call
        // after it still runs.
        GameConstan.AddCoin(4000);
        GameConstan.AddGem(25);
        PlayerPrefs.SetInt("is_buy_starter_pack", 1);
        Destroy(this.gameObject);
        SoundManager.instance.Sound_BuyIAP();
    }
    public void BuyProductWithID(string id)
    {
        BuyProductID(id);
    }
    void BuyProductID(string productId)
    {
        // Same gate as in the gem manager: the store must be ready, and the product must be known
        // and available to purchase.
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

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }


        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
            {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    // --- IStoreListener
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        foreach (var item in controller.products.all)
        {
            // Only the starter pack's entry updates the label, which shows the pack's currency
            // code followed by its localized price.
            if (item.availableToPurchase && item.definition.id == "com.galnobex.cookingparadise.beginnerpack")
            {
                if (startPackPrice)
                {
                    startPackPrice.text = item.metadata.isoCurrencyCode + " " + item.metadata.localizedPrice.ToString();
                }
            }
        }
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // This handler only logs the error, so the cached price from Start stays on the label.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Any other id, such as the subscription, is only logged, yet Complete is still returned
        // for it.
        if (String.Equals(args.purchasedProduct.definition.id, "com.galnobex.cookingparadise.beginnerpack", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem();
        }
        else
        {
            Debug.Log("Error no product !");
        }
        // Returning Complete tells Unity IAP that the purchase has been handled, so it is not
        // delivered again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Logs the store-specific id and the reason. No reward is granted.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    #endregion
}
