// Stands in for Unity IAP's IStoreController: the ready store's products, and starting a purchase.
namespace UnityEngine.Purchasing
{
	public interface IStoreController
	{
		ProductCollection products { get; }

		void InitiatePurchase(Product product);
	}
}
