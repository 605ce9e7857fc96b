/*
 * Apple store settings; each setter returns the configuration for chaining.
 */
namespace Alsanor.Services.InAppPurchase.Configuration
{
	public interface IAppleStoreConfiguration : IStoreConfiguration
	{
		IAppleStoreConfiguration SetApplicationUserName(string value);
		IAppleStoreConfiguration EnableVeboseLogging();
	}
}
