/*
 * A store product: its id, title, description, price and currency.
 */
namespace Alsanor.Services.InAppPurchase
{
	public class Product
	{
		public string productId;
		public string title;
		public string description;
		public float priceAmount;
		public string priceText;
		public string currencyCode;
	}
}
