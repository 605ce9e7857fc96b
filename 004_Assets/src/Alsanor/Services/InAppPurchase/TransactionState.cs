/*
 * States of a purchase transaction; UNKNOWN, declared first, is the default value.
 */
namespace Alsanor.Services.InAppPurchase
{
	public enum TransactionState
	{
		UNKNOWN,
		RECEIVED,
		VALIDATING,
		VALIDATION_UNKNOWN,
		UNEXPECTED_REVALIDATION,
		VALID,
		INVALID,
		COMPLETED,
		FINALIZED
	}
}
