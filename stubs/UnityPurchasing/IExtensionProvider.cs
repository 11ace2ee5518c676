// Stands in for Unity IAP's IExtensionProvider (store-specific extensions). The game uses none.
namespace UnityEngine.Purchasing
{
	public interface IExtensionProvider
	{
	}
}
