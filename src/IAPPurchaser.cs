using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Analytics;
using System.Collections.Generic;


/// <summary>
/// Unity IAP listener that registers four consumable coin packs and credits the "Money" value in
/// ZPlayerPrefs when the store reports a purchase.
/// </summary>
public class IAPPurchaser : MonoBehaviour, IStoreListener
{

public GameObject currentMenu;
public IStoreController m_StoreController;          // The Unity Purchasing system.
/// <summary>
/// Static, unlike m_StoreController. IsInitialized on an instance is true only once that instance's
/// own controller is also set.
/// </summary>
private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

/// <summary>
/// ProcessPurchase and GetPriceFormatted match on these generic IDs, not the store IDs. Each
/// generic ID is paired with a store ID and a coin amount, e.g. option1 adds 800.
/// </summary>
private static string option0Product = "option0";
private static string option0ProductGooglePlay = "com.selneto.sliceio.consumable.option0";
private static int option0amount = 200;
private static string option1Product = "option1";
private static string option1ProductGooglePlay = "com.selneto.sliceio.consumable.option1";
private static int option1amount = 800;
private static string option2Product = "option2";
private static string option2ProductGooglePlay = "com.selneto.sliceio.consumable.option2";
private static int option2amount = 1500;
private static string option3Product = "option3";
private static string option3ProductGooglePlay = "com.selneto.sliceio.consumable.option3";
private static int option3amount = 2000;

public void SetCurrentMenu(GameObject menu)  {
    currentMenu = menu;
}


void Start()  {
    // If we haven't set up the Unity Purchasing reference
    InitializePurchasing();
}


public void InitializePurchasing()  {

    // If we have already connected to Purchasing ...
    if (IsInitialized())  {
        // ... we are done here.
        return;
    }

    // Create a builder, first passing in a suite of Unity provided stores.
    var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

    // Only a Google Play ID is registered for each product.
    builder.AddProduct(option0Product, ProductType.Consumable, new IDs {
        {option0ProductGooglePlay, GooglePlay.Name}
        });
    builder.AddProduct(option1Product, ProductType.Consumable, new IDs {
        {option1ProductGooglePlay, GooglePlay.Name}
        });
    builder.AddProduct(option2Product, ProductType.Consumable, new IDs {
        {option2ProductGooglePlay, GooglePlay.Name}
        });
    builder.AddProduct(option3Product, ProductType.Consumable, new IDs {
        {option3ProductGooglePlay, GooglePlay.Name}
        });

    // The result arrives asynchronously through OnInitialized or OnInitializeFailed. Until then
    // IsInitialized is false, and BuyProductID only logs.
    UnityPurchasing.Initialize(this, builder);
}


private bool IsInitialized()  {
    // Only say we are initialized if both the Purchasing references are set.
    return m_StoreController != null && m_StoreExtensionProvider != null;
}

public void BuyConsumable(string productID)  {
        // Buy the consumable product using its general identifier. Expect a response either
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(productID);
}

void BuyProductID(string productId)  {
    // Any exception is caught and logged, so it never propagates to the caller, such as a UI
    // button.
    try  {
        // If Purchasing has been initialized ...
        if (IsInitialized())  {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)  {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));// ... buy the product. Expect a response either through
                // ProcessPurchase or OnPurchaseFailed asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else  {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else  {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or  retrying initialization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }
    // Report any unexpected exception raised while purchasing.
    catch (System.Exception e)  {
        Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
    }
}

// Called when Unity IAP is ready to make purchases.
public void OnInitialized (IStoreController controller, IExtensionProvider extensions)  {
    Debug.Log("OnInitialized: PASS");
    // Purchasing has succeeded initializing. Collect our Purchasing references.
        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
}


// Called when Unity IAP encounters an unrecoverable initialization error.
//
// Note that this will not be called if Internet is unavailable; Unity IAP
// will attempt initialization until it becomes available.
public void OnInitializeFailed (InitializationFailureReason error)  {
    Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
}

// Called when a purchase completes.
//
// May be called at any time after OnInitialized().
public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)  {
    // Matching is ordinal and case-sensitive. The pack amount is added to the stored balance, e.g.
    // 300 held plus option2 gives 1800.
    if (string.Equals(args.purchasedProduct.definition.id, option0Product, System.StringComparison.Ordinal))   {
        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        ZPlayerPrefs.SetInt("Money",ZPlayerPrefs.GetInt("Money") + option0amount);
    }
    else if (string.Equals(args.purchasedProduct.definition.id, option1Product, System.StringComparison.Ordinal))   {
        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        ZPlayerPrefs.SetInt("Money",ZPlayerPrefs.GetInt("Money") + option1amount);
    }
    else if (string.Equals(args.purchasedProduct.definition.id, option2Product, System.StringComparison.Ordinal))   {
        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        ZPlayerPrefs.SetInt("Money",ZPlayerPrefs.GetInt("Money") + option2amount);
    }
    else if (string.Equals(args.purchasedProduct.definition.id, option3Product, System.StringComparison.Ordinal))   {
        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        ZPlayerPrefs.SetInt("Money",ZPlayerPrefs.GetInt("Money") + option3amount);
    }
    // Or ... a purchase arrived for a product we don't recognise
    else  {
        // This branch also reaches Complete below, so an unrecognized product is finished without
        // any credit.
        Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
    }

    // Return a flag indicating whether this product has completely been received, or if the application needs 
    // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Complete when processing 
    // is complete, and PurchaseProcessingResult.Pending when we have not yet completed processing

    currentMenu.SetActive(false);
    // Switching the menu off and on again fires OnEnable on it and its children, so they redraw
    // with the new balance. currentMenu must already be set through SetCurrentMenu, or this
    // throws.
    currentMenu.SetActive(true);
    // Complete is returned on every path. Pending would instead have the purchase delivered again
    // at the next launch.
    return PurchaseProcessingResult.Complete;
    }

public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason)  {
// Logs the store-specific ID, not the generic one used when buying.
Analytics.CustomEvent("purchaseFailed", new Dictionary<string, object>
        {
          { "intendedPurchase", product.definition.storeSpecificId },
          { "failureReason", failureReason.ToString() }
        });
}

public string GetPriceFormatted(string productID)  {
// Requires initialization and a registered productID, because the WithID result is dereferenced
// directly.
ProductMetadata metadata = m_StoreController.products.WithID(productID).metadata;
return (metadata.localizedPriceString);

}
}
