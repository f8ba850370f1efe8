/*
 * Sells four coin packs and an ad-removal purchase through Unity IAP. When purchases are enabled
 * and the device is online, Start registers the products and writes configured prices into the
 * product list. In that list, children 0 to 3 are the coin packs and child 4 is the ad removal.
 * Buy methods pass a product id to BuyProductID, the store answers through the IStoreListener
 * callbacks, and ProcessPurchase turns each known id into a reward. The controller and extension
 * provider are static, so one successful initialization serves later instances too.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;
using TMPro;

public class IAPurchaseMenu : MonoBehaviour, IStoreListener
{
	[Tooltip("Product list gameobject.")]
	public Transform productList;
	public GameObject sold;

	/// <summary>
	/// Store product ids; ProcessPurchase matches incoming purchases against these with an ordinal
	/// comparison.
	/// </summary>
	public static string coins100 = "coins100";
	public static string coins200 = "coins200";
	public static string coins400 = "coins400";
	public static string coins800 = "coins800";
	public static string removeAds = "removeads";

	private static IStoreController m_StoreController;
	private static IExtensionProvider m_StoreExtensionProvider;

	public static IAPurchaseMenu instance;

	void Start()
	{
		instance = this;

		if (Initialization.data.general.iapurchasesActive) {
			if (Initialization.isConnected) {
				InitializePurchasing();
				Tools.DisplayLog("<b>(IAP)</b> Device has internet connection. Loading IAP Products");

				// Each product entry's price text sits at child 2, child 0, and gets a dollar sign
				// before the configured price.
				productList.GetChild(0).GetChild(2).GetChild(0).GetComponent<TextMeshProUGUI>().text = "$" + Initialization.data.iapurchases.coins100;
				productList.GetChild(1).GetChild(2).GetChild(0).GetComponent<TextMeshProUGUI>().text = "$" + Initialization.data.iapurchases.coins200;
				productList.GetChild(2).GetChild(2).GetChild(0).GetComponent<TextMeshProUGUI>().text = "$" + Initialization.data.iapurchases.coins400;
				productList.GetChild(3).GetChild(2).GetChild(0).GetComponent<TextMeshProUGUI>().text = "$" + Initialization.data.iapurchases.coins800;
			} else {
				Tools.DisplayLog("<b>(IAP)</b> Device has no internet connection. Can't Load IAP Products");
			}
			

			// Checked even offline, since the saved flag needs no store, so a bought ad removal
			// stays marked sold.
			if (PlayerPrefs.GetInt("removeads") == 1) {
				DisableRemoveAdsPurchase();
			} else {
				productList.GetChild(4).GetChild(2).GetChild(0).GetComponent<TextMeshProUGUI>().text = "$" + Initialization.data.iapurchases.removeAds;
			}
		}
	}

	public void OpenMenu() {
		if (Initialization.isConnected) {
			GetComponent<MenuState>().OpenMenu();
		}
		else {
			NoInternetConnection.ShowPanel();
		}
	}

	public void InitializePurchasing()
	{
		// Both store references are set only in OnInitialized, so a call after success does
		// nothing.
		if (IsInitialized())
		{
			return;
		}

		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		builder.AddProduct(coins100, ProductType.Consumable);
		builder.AddProduct(coins200, ProductType.Consumable);
		builder.AddProduct(coins400, ProductType.Consumable);
		builder.AddProduct(coins800, ProductType.Consumable);
		builder.AddProduct(removeAds, ProductType.NonConsumable);

		// Asynchronous: the result arrives later through OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize(this, builder);
	}

	private bool IsInitialized()
	{
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	public void Buy100Coins()
	{
		BuyProductID(coins100);
	}

	public void Buy200Coins()
	{
		BuyProductID(coins200);
	}

	public void Buy400Coins()
	{
		BuyProductID(coins400);
	}

	public void Buy800Coins()
	{
		BuyProductID(coins800);
	}

	public void BuyRemoveAds()
	{
		BuyProductID(removeAds);
	}

	public void RestoreAllPurchases()
	{
		RestorePurchases();
	}


	void BuyProductID(string productId)
	{
		if (IsInitialized())
		{
			Product product = m_StoreController.products.WithID(productId);

			// WithID gives null for an id not in the catalog, and availableToPurchase can be false
			// even for a known one.
			if (product != null && product.availableToPurchase)
			{
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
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


	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log("OnInitialized: PASS");

		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
	}


	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}


	/// <summary>
	/// Called by Unity IAP for new and restored purchases. Coin packs grant their amount through
	/// Rewards; ad removal destroys the banner, saves the flag read in Start and hides the buy
	/// button.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		if (String.Equals(args.purchasedProduct.definition.id, coins100, StringComparison.Ordinal))
		{
			Debug.Log("User Bought 100 Coins");
			Rewards.ShowReward(100);
		}
		else if (String.Equals(args.purchasedProduct.definition.id, coins200, StringComparison.Ordinal))
		{
			Debug.Log("User Bought 200 Coins");
			Rewards.ShowReward(200);
		}
		else if (String.Equals(args.purchasedProduct.definition.id, coins400, StringComparison.Ordinal))
		{
			Debug.Log("User Bought 400 Coins");
			Rewards.ShowReward(400);
		}
		else if (String.Equals(args.purchasedProduct.definition.id, coins800, StringComparison.Ordinal))
		{
			Debug.Log("User Bought 800 Coins");
			Rewards.ShowReward(800);
		}
		else if (String.Equals(args.purchasedProduct.definition.id, removeAds, StringComparison.Ordinal))
		{
			AdMob.DestroyBanner();
			Debug.Log("User removed ads");
			Rewards.ShowReward("You have removed Ads!");
			PlayerPrefs.SetInt("removeads", 1);
			DisableRemoveAdsPurchase();
		}
		else
		{
			Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
		}

		// Complete tells the store the purchase is fully handled so it is not delivered again; an
		// unrecognized id is completed too.
		return PurchaseProcessingResult.Complete;
	}

	void DisableRemoveAdsPurchase () {
		sold.SetActive(true);
		// Looks the button up by name under product entry 4, the ad removal.
		productList.GetChild(4).Find("Buy Button").gameObject.SetActive(false);
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}

	private void RestorePurchases()
	{
		if (!IsInitialized())
		{
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// Only Apple platforms get an explicit restore here; restored items come back through
		// ProcessPurchase.
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
				Application.platform == RuntimePlatform.OSXPlayer)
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
			NotSupported.OpenWindow();
		}
	}
}
