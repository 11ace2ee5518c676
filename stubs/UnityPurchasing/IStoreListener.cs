// Stands in for Unity IAP's IStoreListener: what the store tells the game (ready or not, a purchase
// to process, a purchase that failed).
namespace UnityEngine.Purchasing
{
	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);

		void OnInitializeFailed(InitializationFailureReason error);

		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}
}
