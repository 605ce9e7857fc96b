/*
 * Stat overrides for a user regiment. Every field starts at the sentinel, so only values present
 * in the JSON replace the template's stats in UserRegimentJsonParser.
 */
namespace BattleExtension.Configuration
{
    public class NewParsedStats
    {
        public static int UNDEFINED_INT = -123456;
        public static double UNDEFINED_DOUBLE = -123456;
        public int attackRating = UNDEFINED_INT;
        public int armor = UNDEFINED_INT;
        public double criticalChance = UNDEFINED_DOUBLE;
        public int criticalBonus = UNDEFINED_INT;
        public int hp = UNDEFINED_INT;
        public int minA = UNDEFINED_INT;
        public int maxA = UNDEFINED_INT;
        public int move = UNDEFINED_INT;
        public int range = UNDEFINED_INT;
        public int resistance = UNDEFINED_INT;
        public int stackSize = UNDEFINED_INT;
        public double decimate = UNDEFINED_DOUBLE;
        /// <summary>
        /// True when value - 1 is above the sentinel, that is, when value is above -123455. Both
        /// -123456 and -123455 read as undefined, while 0 and other negatives such as -5 count as
        /// set.
        /// </summary>
        public bool IsDefined(int value)
        {
            return value - 1 > UNDEFINED_INT;
        }
        public bool IsDefined(double value)
        {
            return value - 1 > UNDEFINED_DOUBLE;
        }
    }
}
