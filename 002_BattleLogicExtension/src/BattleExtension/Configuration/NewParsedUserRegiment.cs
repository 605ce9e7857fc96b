/*
 * A player's regiment as parsed from JSON: item ids, ability names, level, recovery timing, a
 * template name and optional stat overrides.
 */
using System.Collections.Generic;
namespace BattleExtension.Configuration
{
    public class NewParsedUserRegiment
    {
        public List<string> items = null;
        public List<string> abilities = null;
        /// <summary>
        /// Starts undefined, so it replaces the template's stack size only when the JSON gives it.
        /// </summary>
        public int stackSize = NewParsedStats.UNDEFINED_INT;
        public int level = 1;
        public int availableAt = 0;
        public int recoveryPerUnit = 0;
        public string template = null;
        public string name = null;
        public string defaultAbility = null;
        public NewParsedStats stats = null;
    }
}
