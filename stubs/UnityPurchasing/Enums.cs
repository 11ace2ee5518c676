// Stands in for Unity IAP's enums as the game's wrapper and the stand-in store use them: the kind of
// product, a processed purchase's result, and why initialising or purchasing failed.
namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
	}

	public enum PurchaseProcessingResult
	{
		Complete,
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined,
	}
}
