// Stands in for Unity IAP's UnityPurchasing (the billing service), answering unpaid. Initialize
// makes a store that knows the registered products and tells the listener it is ready on the next
// frame. The store takes no payment: every InitiatePurchase ends, on the next frame, in
// OnPurchaseFailed with PaymentDeclined; no receipt exists and no price is given. Only a test's own
// call to ApproveForTest approves a purchase. Each Initialize, as every game start does, makes a
// fresh store with no receipts and its own callback pump on a new GameObject.
namespace UnityEngine.Purchasing
{
	public static class UnityPurchasing
	{
		static StandInStore _store;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			StandInStore store = new StandInStore(listener, builder);
			_store = store;
			store._pump.Enqueue(() => listener.OnInitialized(store, new StandInExtensionProvider()));
		}

		/// <summary>
		/// Stand-in only, for tests; no part of Unity IAP. Approves a purchase of the product as if it
		/// had been paid: a NonConsumable gets its receipt, and the listener's ProcessPurchase runs at
		/// once with the product. The game and the runner never call this.
		/// </summary>
		public static void ApproveForTest(string productId)
		{
			Product product = _store.products.WithID(productId);
			if (product.definition.type == ProductType.NonConsumable)
				product.hasReceipt = true;
			_store._listener.ProcessPurchase(new PurchaseEventArgs(product));
		}

		class StandInStore : IStoreController
		{
			public readonly IStoreListener _listener;
			public readonly CallbackPump _pump;
			readonly ProductCollection _products = new ProductCollection();

			public StandInStore(IStoreListener listener, ConfigurationBuilder builder)
			{
				_listener = listener;
				_pump = new GameObject("StoreCallbackPump").AddComponent<CallbackPump>();
				foreach (ProductDefinition definition in builder._products)
					_products.Add(new Product(definition));
			}

			public ProductCollection products
			{
				get { return _products; }
			}

			public void InitiatePurchase(Product product)
			{
				Debug.Log(string.Format("[IAP] Purchase of {0} declined: the stand-in store takes no payment", product.definition.id));
				_pump.Enqueue(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
			}
		}

		class StandInExtensionProvider : IExtensionProvider
		{
		}
	}
}
