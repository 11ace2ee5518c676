// Stands in for Unity IAP's Product, ProductDefinition, ProductMetadata and ProductCollection. The
// stand-in store has no price data, so localizedPriceString is empty: no price is made up. A receipt
// exists only after UnityPurchasing.ApproveForTest approved a NonConsumable.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class Product
	{
		readonly ProductDefinition _definition;
		readonly ProductMetadata _metadata = new ProductMetadata();

		internal Product(ProductDefinition definition)
		{
			_definition = definition;
		}

		public ProductDefinition definition
		{
			get { return _definition; }
		}

		public ProductMetadata metadata
		{
			get { return _metadata; }
		}

		public bool availableToPurchase
		{
			get { return true; }
		}

		public bool hasReceipt { get; internal set; }
	}

	public class ProductDefinition
	{
		readonly string _id;
		readonly ProductType _type;

		internal ProductDefinition(string id, ProductType type)
		{
			_id = id;
			_type = type;
		}

		public string id
		{
			get { return _id; }
		}

		public ProductType type
		{
			get { return _type; }
		}
	}

	public class ProductMetadata
	{
		public string localizedPriceString
		{
			get { return string.Empty; }
		}
	}

	public class ProductCollection
	{
		readonly List<Product> _all = new List<Product>();

		internal void Add(Product product)
		{
			_all.Add(product);
		}

		public Product WithID(string id)
		{
			return _all.Find(p => p.definition.id == id);
		}
	}
}
