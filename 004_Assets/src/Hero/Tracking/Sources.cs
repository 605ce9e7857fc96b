/*
 * Holds only string constants, each a fixed lowercase tag that callers can reference instead of
 * repeating the literal.
 */
namespace Hero.Tracking
{
	public class CurrencyShopSource
	{
		public const string UNIT_RECOVER = "recover";
		public const string UNIT_RECOVER_ALL = "recover_all";
		public const string UPGRADE = "upgrade";
		public const string FORGE = "forge";
		public const string GACHA = "gacha";
		public const string TOP_BAR = "top_bar";

		public const string REPLACE = "replace";

		public const string NEW_PVP_TARGET = "new_pvp_target";

		public const string EXPLORE = "explore";
		
		public const string SHOP = "shop";
	}
}
