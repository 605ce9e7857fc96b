/*
 * Outcome of validating a transaction; VALID, declared first, is the default value.
 */
namespace Alsanor.Services.InAppPurchase
{
	public enum TransactionValidationResult
	{
		VALID,
		REVALIDATED,
		INVALID,
		UNKNOWN
	}
}
