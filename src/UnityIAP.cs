using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Wraps Unity IAP for the shop: a scene component that sets up the store with the products in
/// ProductID when it starts, tells MainFrame when the store is ready and hands every completed
/// purchase to the shop page. The static members are safe before the store is ready.
/// </summary>
public class UnityIAP : MonoBehaviour, IStoreListener
{
	static IStoreController _storeController;

	void Start()
	{
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		// NoAds is kept for good; the gem packs are used up.
		builder.AddProduct(ProductID.NoAds, ProductType.NonConsumable);
		builder.AddProduct(ProductID.Gem10000, ProductType.Consumable);
		builder.AddProduct(ProductID.Gem20000, ProductType.Consumable);
		builder.AddProduct(ProductID.Gem60000, ProductType.Consumable);
		builder.AddProduct(ProductID.Gem200000, ProductType.Consumable);

		UnityPurchasing.Initialize(this, builder);
	}

	public static bool IsInitialized()
	{
		return _storeController != null;
	}

	public static bool HasReceipt(string productId)
	{
		if (!IsInitialized())
			return false;

		Product product = _storeController.products.WithID(productId);
		return product != null && product.hasReceipt;
	}

	public static string GetLocalizedPriceString(string productId)
	{
		if (!IsInitialized())
			return string.Empty;

		Product product = _storeController.products.WithID(productId);
		if (product == null)
			return string.Empty;

		return product.metadata.localizedPriceString;
	}

	public static void BuyProductID(string productId)
	{
		if (!IsInitialized())
		{
			Debug.Log(string.Format("BuyProductID FAIL. Not initialized. {0}", productId));
			return;
		}

		Product product = _storeController.products.WithID(productId);
		if (product != null && product.availableToPurchase)
		{
			Debug.Log(string.Format("Purchasing product: {0}", productId));
			_storeController.InitiatePurchase(product);
		}
		else
		{
			Debug.Log(string.Format("BuyProductID FAIL. Not purchasable. {0}", productId));
		}
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		_storeController = controller;

		MainFrame.OnUnityIapInitialized();
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log(string.Format("OnInitializeFailed: {0}", error));
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		MainFrame._lobby._shopPage.ProcessPurchase(args);

		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log(string.Format("OnPurchaseFailed: {0}, {1}", product.definition.id, failureReason));
	}
}
