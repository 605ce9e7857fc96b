/*
 * Plain fields that LitJSON fills from army and mission JSON. ArmyFactoryJsonParser indexes
 * NewParsedArmy by id and reads only the values of its regiments dictionary, taking regimentId,
 * regimentLevel, stackSize and abilities from each one.
 */
using System.Collections.Generic;

namespace BattleExtension.Configuration
{
    public class NewParsedArmyRegiment
    {
        public string regimentId;
        public int regimentLevel;
        public int level;
        public int stackSize;
        public List<string> abilities;

        public NewParsedArmyRegiment()
        {
        }
    }

    public class NewParsedArmy
    {
        public Dictionary<string, NewParsedArmyRegiment> regiments;
        public string id;

        public NewParsedArmy()
        {

        }
    }

    public class ParsedMission
    {

        public string mapId;
        public string type;
        public List<NewParsedArmyRegiment> army;

        public ParsedMission()
        {
        }
    }

    public class ParsedShire
    {
        public string id;
        public ParsedMission mission;

        public ParsedShire()
        {
        }
    }
}
