/*
 * Plain fields that LitJSON fills for a unit template. The template has an id, class and range
 * type strings, a block of starting stats with one integer or double per stat, and an array of
 * per-level entries. Each entry gives a level number, an xp value, upgrade names and art frame
 * strings, and the art frame strings default to empty when omitted.
 */
namespace BattleExtension.Configuration
{
    public class NewParsedUnitTemplateLevel
    {
        public int stackSize;
        
        public int lvl;

        public int hp;

        public int move;

        public int range;

        public int armor;

        public int resistance;

        public int minA;

        public int maxA;

        public int attackRating;

        public double criticalChance;

        public int criticalBonus;

        public double decimate;
        
    }

    public class NewParsedUnitTemplate
    {
        public string id;

        public string baseClass;

        public string unitRangeType;

        public NewParsedUnitTemplateLevel initialStats;

        public LevelInfo[] levels;

        public class LevelInfo
        {
            public int
                level;
            public int
                xp;
            public string[] levelUpUpgrades;
            public string
                artFrameId = string.Empty;
            public string
                artFrameRarity = string.Empty;



        }



    }
}
