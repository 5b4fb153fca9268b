using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.Advertisements;


/// <summary>
/// Receives Unity IAP callbacks for the single no-ads product. The store references are static, so
/// once one instance has initialized, later instances in other scenes skip initialization in Start.
/// </summary>
public class IAPScript : MonoBehaviour, IStoreListener


{

	private static IStoreController m_StoreController;          // The Unity Purchasing system.
	private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

	public static string noads = "noads";			// General product identifier for the non-consumable no-ads product.


	void Start()
	{
		// If we haven't set up the Unity Purchasing reference
		if (m_StoreController == null)
		{
			// Begin to configure our connection to Purchasing
			InitializePurchasing();
		}
	}

	public void InitializePurchasing() 
	{

		// Repeated calls do nothing once both references are set, so the products are only
		// registered with the store one time.
		if (IsInitialized())
		{
			return;
		}

		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());


		builder.AddProduct(noads, ProductType.NonConsumable);


		// Initialization is asynchronous. The result arrives in OnInitialized or
		// OnInitializeFailed, and until then BuyProductID only logs "Not initialized".
		UnityPurchasing.Initialize(this, builder);
		}


		private bool IsInitialized()
		{
			// Only say we are initialized if both the Purchasing references are set.
			return m_StoreController != null && m_StoreExtensionProvider != null;
		}

		 public void BuyNoAds()
		{
			BuyProductID(noads);
		}

		void BuyProductID(string productId)
		{
			// If Purchasing has been initialized ...
			if (IsInitialized())
			{
				// ... look up the Product reference with the general product identifier and the Purchasing 
				// system's products collection.
				Product product = m_StoreController.products.WithID(productId);

				// If the look up found a product for this device's store and that product is ready to be sold ... 
				if (product != null && product.availableToPurchase)
				{
					Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
					// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
					// asynchronously.
					m_StoreController.InitiatePurchase(product);
				}
				// Otherwise ...
				else
				{
					// ... report the product look-up failure situation  
					Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				}
			}
			// Otherwise ...
			else
			{
				// ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
				// retrying initiailization.
				Debug.Log("BuyProductID FAIL. Not initialized.");
			}
		}



		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			// Purchasing has succeeded initializing. Collect our Purchasing references.
			Debug.Log("OnInitialized: PASS");

			// Overall Purchasing system, configured with products for this application.
			m_StoreController = controller;
			// Store specific subsystem, for accessing device-specific store features.
			m_StoreExtensionProvider = extensions;
		}


		public void OnInitializeFailed(InitializationFailureReason error)
		{
			// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
			Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{
			// The no-ads product has been purchased by this user.
			if (String.Equals(args.purchasedProduct.definition.id, noads, StringComparison.Ordinal))
			{

                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

                // The flag is set and saved before the button is hidden, so the purchase is kept
                // even if the UI step does not complete.
                CargarGuardar2dot0.cargarguardar.noAds = true;
                CargarGuardar2dot0.cargarguardar.Guardar();
                GameObject.Find("noAds").SetActive(false);
                Debug.Log("Purchase done, No Ads is: " + CargarGuardar2dot0.cargarguardar.noAds);

			}

			else {
				Debug.Log (string.Format ("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
			}
			// Complete tells the store this transaction is finished and should not be delivered
			// again. It is returned for unrecognized IDs too.
			return PurchaseProcessingResult.Complete;
		}

		public void OnPurchaseFailed(UnityEngine.Purchasing.Product product, PurchaseFailureReason failureReason)
		{
			// Logs the store-specific ID, which can differ from the general "noads" identifier.
			Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		}
}
