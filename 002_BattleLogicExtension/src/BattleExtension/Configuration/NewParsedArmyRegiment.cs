/*
 * One army regiment entry parsed from JSON: the regiment id, its two level fields, its stack size
 * and its ability names.
 */
using System.Collections.Generic;
namespace BattleExtension.Configuration
{
    public class NewParsedArmyRegiment
    {
        public string regimentId = null;
        public int regimentLevel = 0;
        public int level = 0;
        public int stackSize = 0;
        public List<string> abilities = null;
    }
}
