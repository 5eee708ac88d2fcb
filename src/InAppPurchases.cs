/*
 * Handles the single non-consumable remove-ads product through Unity IAP. Start initializes the
 * store once, and OnInitialized stores the controller and extensions in static fields shared by
 * every instance. purchaseRemoveAds and RestorePurchases act only after that callback has run.
 * Completed purchases arrive in ProcessPurchase, which records the ad removal in GameManager's
 * persistent data; failures are only logged.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;

public class InAppPurchases : MonoBehaviour, IStoreListener
{
    static InAppPurchases instance;

    /// <summary>
    /// Static, so the store connection outlives this component; it stays null until OnInitialized
    /// runs.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider; 

    public static string SKU_PURCHASE_REMOVEADS = "com.rallenor.love.story.games.romance.removeads";

    public static InAppPurchases Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(InAppPurchases)) as InAppPurchases;
            }

            return instance;
        }
    }

    /// <summary>
    /// Skips initialization when a controller is already stored, for example when this component is
    /// created again after a scene load.
    /// </summary>
    void Start()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        // Builds the catalogue from the standard store module with one product ID. Initialize
        // answers asynchronously through OnInitialized or OnInitializeFailed on this object.
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(SKU_PURCHASE_REMOVEADS, ProductType.NonConsumable);

        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        // Both references are set together in OnInitialized, so either being null means
        // initialization has not yet succeeded.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    /// <summary>
    /// Unity IAP calls this for new purchases and for restored ones, and the ID is compared
    /// ordinally, so the match is exact and case-sensitive. Returning Complete tells Unity IAP the
    /// transaction is finished, so it is not delivered again.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (String.Equals(args.purchasedProduct.definition.id, SKU_PURCHASE_REMOVEADS, StringComparison.Ordinal))
        {
            // Stored as the string "True", not a bool; purchases with other IDs change nothing
            // here but are still completed.
            GameManager.Instance.persistentData.AdsRemoved = "True";
            Debug.Log(SKU_PURCHASE_REMOVEADS + " Purchased Successfully.");
        }

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    private void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            // WithID returns null for an ID missing from the catalogue; the check below handles
            // that case.
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // The outcome arrives later through ProcessPurchase or OnPurchaseFailed, not from
                // this call.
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

    public void purchaseRemoveAds()
    {
        BuyProductID(SKU_PURCHASE_REMOVEADS);
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Only Apple players restore here. The callback result only says whether the restore
        // request ran; each restored item is delivered separately to ProcessPurchase.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            apple.RestoreTransactions((result) =>
            {
                Debug.Log("RestorePurchases continuing: " + result +
                    ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }
}
