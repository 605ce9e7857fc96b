/*
 * Holds parsed battle settings as ParsedBattleTypeConfig entries keyed by string.
 */
using System;
using System.Collections.Generic;

namespace Parsed.GameConfig
{
    public class ParsedBattleConfig
    {
        public Dictionary<String, ParsedBattleTypeConfig> typeConfig;
    }
}
