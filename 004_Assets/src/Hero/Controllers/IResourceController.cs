/*
 * Grants a shop config cost to the player's resources, or deducts it from them.
 */
namespace Hero.Controllers
{
	public interface IResourceController
	{
		void GrantResource(ParsedShopConfigCost cost);

		void DeductResource(ParsedShopConfigCost cost);
	}
}
