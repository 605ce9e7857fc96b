/*
 * Plain fields that LitJSON fills for a player's regiment and its stat overrides. Every stat
 * starts at a sentinel, so a key missing from the JSON keeps that value and IsDefined returns
 * false for it. This lets callers tell an omitted stat from a real value such as 0.
 */
using System.Collections.Generic;

namespace BattleExtension.Configuration
{
	public class NewParsedStats
	{
        public static int UNDEFINED_INT = -123456;
        public static double UNDEFINED_DOUBLE = -123456.0;

		public int armor = UNDEFINED_INT;
		public int criticalBonus = UNDEFINED_INT;
		public int hp = UNDEFINED_INT;
		public int minA = UNDEFINED_INT;
		public int maxA = UNDEFINED_INT;
		public int move = UNDEFINED_INT;
		public int range = UNDEFINED_INT;
		public int resistance = UNDEFINED_INT;
		public int attackRating = UNDEFINED_INT;
		public double criticalChance = UNDEFINED_DOUBLE;
		public int stackSize = UNDEFINED_INT;
        public double decimate = UNDEFINED_DOUBLE;

        public bool IsDefined(int value)
        {
            return (value - 1) > UNDEFINED_INT;
        }

        public bool IsDefined(double value)
        {
            return (value-1) > UNDEFINED_DOUBLE;
        }

    }


	public class NewParsedUserRegiment
	{
        public int stackSize = NewParsedStats.UNDEFINED_INT;
		public List<string> items;
		public List<string> abilities;
		public NewParsedStats stats;
		/// <summary>
		/// These defaults apply when the JSON omits the keys: level 1, walking movement, and the
		/// sentinel stack size above.
		/// </summary>
		public int level = 1;
		public int availableAt;
		public int recoveryPerUnit;
		public string template;
		public string name;
		public string movementType = "Walking";
		public string defaultAbility;
	}
}
