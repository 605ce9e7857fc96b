/*
 * Google Play settings: the public key, returning the configuration for chaining.
 */
namespace Alsanor.Services.InAppPurchase.Configuration
{
	public interface IGooglePlayConfiguration : IStoreConfiguration
	{
		IGooglePlayConfiguration SetPublicKey(string publicKey);
	}
}
