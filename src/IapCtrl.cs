using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

/// <summary>
/// Unity IAP store listener. Product ids are gameID plus a numeric suffix, and a purchase reports
/// to the caller with a separate grant id (10, 11, 12 or 1).
/// </summary>
public class IapCtrl : MonoBehaviour, IStoreListener
{
	private IStoreController controller;
	private IExtensionProvider extensions;
	/// <summary>
	/// Prefix for every product id: suffix 24 gives "com.belnevik.bp24".
	/// </summary>
	private const string gameID = "com.belnevik.bp";
	private bool isPurchasing = false;
	private Action<int> callbackPurchase;
	private Action<int> callbackRestore;
	private Action<bool> callbackLoading;
	// Instance Pointer
	private static IapCtrl sInstance = null;
	public static IapCtrl Instance {
		get { return sInstance;}
	}

	#region MONO
	private void Awake() {	sInstance = this; }
	private void Start() {InitializePurchasing();}
	#endregion MONO

	public void InitializePurchasing() {
        // Both fields are set only in OnInitialized, so this is true only after the store has
        // answered.
        if (IsInitialized()) {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // The suffixes 24, 6, 12 and 30 are the only ids that BuyProductID and GetLocalPrice can
        // find.
        builder.AddProduct ("com.belnevik.bp24", ProductType.NonConsumable);
        builder.AddProduct ("com.belnevik.bp6", ProductType.NonConsumable);
        builder.AddProduct ("com.belnevik.bp12", ProductType.NonConsumable);
        builder.AddProduct ("com.belnevik.bp30", ProductType.NonConsumable);
        UnityPurchasing.Initialize (this, builder);
	}

	private bool IsInitialized() {
        return controller != null && extensions != null;
	}

	#region IStoreListener implementation
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        Debug.Log("IAP: Initialized successfully");
        this.controller = controller;
        this.extensions = extensions;
	}

    public void OnInitializeFailed(InitializationFailureReason error) {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// productId is the id suffix (6 gives "com.belnevik.bp6"). The callback later receives the
    /// grant id from ProcessPurchase, not this number.
    /// </summary>
    public void BuyProductID(int productId, Action<int> callback) {
		string _id = gameID + productId;
		if (IsInitialized()) {
			// Buy the product using its general identifier. Expect a response either
			// through ProcessPurchase or OnPurchaseFailed asynchronously.
			Product product = controller.products.WithID (_id);

			// If the look up found a product for this device's store and that product is ready to be sold ...
			if (product != null && product.availableToPurchase && !isPurchasing) {
				PurchaseStart ();
				// Set before InitiatePurchase because ProcessPurchase branches on iapType to tell
				// a purchase from a restore.
				DataCtrl.Instance.iapType = IAPType.PURCHASE;
				callbackPurchase = callback;
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				controller.InitiatePurchase(product);
			} else {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		} else {
            Debug.Log("BuyProductID FAIL. Not initialized.");
		}
	}

	/// <summary>
	/// Always returns Complete, even for a receipt that fails validation, so the store does not
	/// deliver this purchase again.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(UnityEngine.Purchasing.PurchaseEventArgs e) {
		bool validPurchase = true ;
        // Validate throws IAPSecurityException when the receipt does not check out against the
        // tangle data and bundle id.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
		try {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            var result = validator.Validate(e.purchasedProduct.receipt);
            Debug.Log("result. Contents:" + e.purchasedProduct.receipt);
            Debug.Log("Receipt is valid. Contents:");
            foreach (IPurchaseReceipt productReceipt in result) {
            }
		} catch (IAPSecurityException) {
            Debug.Log("Invalid receipt, not unlocking content");
			validPurchase = false;
        }
		if (validPurchase) {
			// bp6 gives 10, bp12 gives 11, bp30 gives 12 and bp24 gives 1. An unlisted id stays 0,
			// which grants nothing on purchase but is still passed to callbackRestore.
			int purId = 0;

			if (string.Compare (e.purchasedProduct.definition.id, "com.belnevik.bp6", System.StringComparison.Ordinal) == 0) {
				purId = 10;
			} else if (string.Compare (e.purchasedProduct.definition.id, "com.belnevik.bp12", System.StringComparison.Ordinal) == 0) {
				purId = 11;
			} else if (string.Compare (e.purchasedProduct.definition.id, "com.belnevik.bp30", System.StringComparison.Ordinal) == 0) {
				purId = 12;
			} else if (string.Compare (e.purchasedProduct.definition.id, "com.belnevik.bp24", System.StringComparison.Ordinal) == 0) {
				purId = 1;
			}
       
			// With iapType NONE, neither branch runs and the purchase is still completed.
			if (DataCtrl.Instance.iapType == IAPType.PURCHASE) {
				// Grants only what is not yet owned: car state 0 for ids 10 to 12, or noAds 0 for
				// id 1.
				if (((purId >= 10) && (DataCtrl.Instance.GetCarState(purId) == 0)) || ((purId == 1) && (DataCtrl.Instance.noAds == 0))) {
					callbackPurchase(purId);
				}
				// Only the purchase branch resets here. RESTORE stays set so every restored
				// product goes to the restore branch until OnTransactionsRestored.
				PurchaseReset ();	
			} else if (DataCtrl.Instance.iapType == IAPType.RESTORE) {
				DataCtrl.Instance.SetRestored(1);
				callbackRestore(purId);
			}
		}

		// Return a flag indicating wither this product has completely been received, or if the application needs 
		// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
		// saving purchased products to the cloud, and when that save is delayed. 
		return PurchaseProcessingResult.Complete;
	}

	#endregion IStoreListener implementation

	/// <summary>
	/// Clearing iapType stops a later ProcessPurchase from being taken as this attempt.
	/// </summary>
	public void OnPurchaseFailed(Product p, PurchaseFailureReason r) {
		// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
		// this reason with the user to guide their troubleshooting actions.
		PurchaseReset ();
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", p.definition.storeSpecificId, r));
	}

	#region Restore purchse
	public void RestorePurchases(Action<int> callback) {
		// If Purchasing has not yet been set up ...
		if (!IsInitialized()) {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
		}

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer
            || Application.platform == RuntimePlatform.OSXPlayer
            || Application.platform == RuntimePlatform.tvOS)
        {
			if (!isPurchasing) {
				callbackRestore = callback;
				PurchaseStart ();
				// Set before RestoreTransactions so ProcessPurchase sends restored products to the
				// restore branch.
				DataCtrl.Instance.iapType = IAPType.RESTORE;
                Debug.Log("RestorePurchases started ...");
                var appleExt = extensions.GetExtension<IAppleExtensions>();
                // Begin the asynchronous process of restoring purchases ...
                appleExt.RestoreTransactions(OnTransactionsRestored);
            }
		} else {
			// We are not running on an Apple device. No work is necessary to restore purchases.
			PurchaseReset ();
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}

	/// <summary>
	/// After this reset, ProcessPurchase calls no longer count as restores.
	/// </summary>
	private void OnTransactionsRestored(bool success) {
		// The first phase of restoration. If no more responses are received on ProcessPurchase then no purchases
		// are available to be restored.
        PurchaseReset();
        Debug.Log("Transactions restored " + success.ToString());
	}

	void PurchaseStart () {
	}

	void PurchaseReset (){
		DataCtrl.Instance.iapType = IAPType.NONE;
	}
	#endregion Restore purchse
	/// <summary>
	/// id is the product suffix. Returns "--" until the store is initialized or when the id is
	/// unknown.
	/// </summary>
	public string GetLocalPrice(int id) {
		string _price = "--";
		if (controller != null) {
			string _id = gameID + id;
			Product product = controller.products.WithID (_id);
			if (product != null) {
				_price = product.metadata.localizedPriceString;
			}
		}
		return _price;
	}

	public void SetLoadingCallback (Action<bool> callback) {
		callbackLoading = callback;
	}
}
