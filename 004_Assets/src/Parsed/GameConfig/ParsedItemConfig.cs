/*
 * Lists item rarities, each with its minimum regiment star level; rarities starts as an empty
 * array.
 */
using System;

namespace Parsed.GameConfig
{
    public class ParsedItemConfig
    {
        public ParsedRarityConfig[] rarities = new ParsedRarityConfig[0];
    }

    public class ParsedRarityConfig
    {
        public int minRegimentStarLevel;
        public String rarity = String.Empty;
    }
}
