/*
 * Data shapes filled from a JSON array of unit templates. Each template has an id, a base class,
 * one block of initial stats and a list of level entries that carry experience and art frame data.
 */
namespace BattleExtension.Configuration
{
    public class NewParsedUnitTemplateLevel
    {
        public int stackSize = 0;
        public int lvl = 0;
        public int hp = 0;
        public int move = 0;
        public int range = 0;
        public int armor = 0;
        public int resistance = 0;
        public int minA = 0;
        public int maxA = 0;
        public int attackRating = 0;
        public double criticalChance = 0;
        public int criticalBonus = 0;
        public double decimate = 0;
    }

    public class NewParsedUnitTemplate
    {
        public LevelInfo[] levels;
        public class LevelInfo
        {
            public int level = 0;
            public int xp = 0;
            public string artFrameId = string.Empty;
            public string artFrameRarity = string.Empty;
            public string[] levelUpUpgrades;
        }
        public string id;
        public string baseClass;
        public string unitRangeType;
        /// <summary>
        /// UnitTemplateJsonParser builds the stats for every level of a template from this single
        /// block.
        /// </summary>
        public NewParsedUnitTemplateLevel initialStats;
    }
}
