// Stands in for Unity IAP's ConfigurationBuilder and StandardPurchasingModule: the list of products
// the game registers before initialising the store.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> _products = new List<ProductDefinition>();

		ConfigurationBuilder()
		{
		}

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			_products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public class StandardPurchasingModule
	{
		StandardPurchasingModule()
		{
		}

		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}
}
