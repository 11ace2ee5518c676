// Stands in for Unity IAP's PurchaseEventArgs: the purchase handed to IStoreListener.ProcessPurchase.
namespace UnityEngine.Purchasing
{
	public class PurchaseEventArgs
	{
		readonly Product _purchasedProduct;

		internal PurchaseEventArgs(Product purchasedProduct)
		{
			_purchasedProduct = purchasedProduct;
		}

		public Product purchasedProduct
		{
			get { return _purchasedProduct; }
		}
	}
}
