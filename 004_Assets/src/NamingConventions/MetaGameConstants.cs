/*
 * Holds fixed string identifiers for currencies, shop types, subscription states, PvP medals and
 * login sources, plus two helpers. One turns a rarity name into a small integer index. The other
 * prefixes in-app purchase ids with the bundle id when the game runs as the iPhone player.
 */
using UnityEngine;

namespace NamingConventions
{
    public static class MetaGameConstants
    {
        public const string HARD_CURRENCY = "hardCurrency";
        public const string SOFT_CURRENCY = "gold";
        public const string SHOP_TYPE_IN_APP_PURCHASE = "iap";
        public const string SHOP_TYPE_GATCHA = "gatcha";
        public const string LOOTWAGON = "lootwagon";
        public const string SHARDS_RESOURCE = "shards";
        public const string RANKING_POINTS = "rankingPoints";
        public const string CATEGORY_SUBSCRIPTION = "subscription";
        public const string CATEGORY_DIAMOND_SHOP = "diamondShop";

        /// <summary>
        /// Unlike the const fields above, these and the later static strings are ordinary fields
        /// that can be reassigned at run time.
        /// </summary>
        public static string SUBSCRIPTION_STATE_OPEN = "open";
        public static string SUBSCRIPTION_STATE_CLOSED = "closed";
        
        /// <summary>
        /// An ordered array of six medal names, indexed 0 to 5 in the order written.
        /// </summary>
        public static   string   []MedalTypes                   = {"PVP_Medal_Bronze", "PVP_Medal_Silver", "PVP_Medal_Gold", "PVP_Medal_Platinum", "PVP_Medal_Diamond",
                                                                    "PVP_Medal_Star"};
    
        public static string AUTOLOGINSOURCE_FIRSTBATTLE = "firstbattle";
        public static string AUTOLOGINSOURCE_INITWORLDMAP = "worldmap";
        public static string LOGINSOURCE_SETTINGS = "settings_button";

        /// <summary>
        /// Maps a rarity name to a value from 0 to 4. Base and Common share 0. Any unmatched name,
        /// including null, also falls to 0, so a caller cannot tell an unknown rarity from a common
        /// one. Matching is case-sensitive, so "rare" gives 0, not 2.
        /// </summary>
        public static int GetRarityIndex(string rarityString)
        {
            int rarityIndex = 0;
            switch( rarityString )
            {
                case "Base": rarityIndex = 0; break;
                case "Common": rarityIndex = 0; break;
                case "Uncommon": rarityIndex = 1; break;
                case "Rare": rarityIndex = 2; break;
                case "Epic": rarityIndex = 3; break;
                case "Legendary": rarityIndex = 4; break;
                default: rarityIndex = 0; break;
            }
            return rarityIndex;
        }

        public static string PlatformAdjustedShopItemId(string shopItemId, string shopItemType)
        {
            string platformAdjustedId = string.Empty;

            // Only an in-app purchase on the iPhone player is rewritten, as bundleId + "." + id;
            // for example, bundle "B" and item "gems1" give "B.gems1". Every other shop type or
            // platform gets the id back unchanged.
            if (shopItemType == SHOP_TYPE_IN_APP_PURCHASE && Application.platform == RuntimePlatform.IPhonePlayer)
            {
                platformAdjustedId = string.Format("{0}.{1}", MetaData.bundleId, shopItemId);
            }
            else
            {
                platformAdjustedId = shopItemId;
            }

            return platformAdjustedId;
        }
    }
}
