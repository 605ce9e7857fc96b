/*
 * Holds a product id, its store-specific id (set equal to the id when constructed) and its type.
 */
namespace Alsanor.Services.InAppPurchase.Configuration
{
#pragma warning disable 0618
	public class ProductDefinition
	{
		public string id;
		public string storeSpecificId;
		public ProductType type;
		public ProductDefinition(string id, ProductType type)
		{
			this.storeSpecificId = this.id = id;
			this.type = type;
		}
	}
#pragma warning restore 0618
}
