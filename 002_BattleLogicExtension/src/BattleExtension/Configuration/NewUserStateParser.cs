/*
 * Shapes for mapping a user session: a user state holding regiments and item states keyed by
 * string, plus a list of item details.
 */
using System.Collections.Generic;

namespace BattleExtension.Configuration
{
    public class ParsedUserState
    {
        public Dictionary<string, NewParsedUserRegiment> regiments = null;
        public Dictionary<string, NewParsedItemState> itemStates = null;
        public List<NewParsedItemDetails> itemDetails = null;
    }

    public class ParsedUserSession
    {
        public ParsedUserState user = null;
    }
}
