/*
 * The shape of a parsed army: an id plus regiments keyed by string.
 */
using System.Collections.Generic;
namespace BattleExtension.Configuration
{
    public class NewParsedArmy
    {
        public Dictionary<string, NewParsedArmyRegiment> regiments = null;
        public string id = null;
    }
}
