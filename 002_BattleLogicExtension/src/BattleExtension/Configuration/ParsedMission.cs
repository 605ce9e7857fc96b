/*
 * A parsed mission: its map id, its type and its list of army regiments.
 */
using System.Collections.Generic;

namespace BattleExtension.Configuration
{
    public class ParsedMission
    {
        public string mapId = null;
        public string type = null;
        public List<NewParsedArmyRegiment> army = null;
    }
}
