/*
 * A regiment template parsed from JSON. Species starts at a sentinel, so a missing value can be
 * told apart from a real one.
 */
using System.Collections.Generic;
namespace BattleExtension.Configuration
{
    public class NewParsedRegimentTemplate
    {
        public static int UNDEFINED_INT = -123456;
        public static double UNDEFINED_DOUBLE = -123456;
        public string id = null;
        public string templateId = null;
        public string attackType = null;
        public int species = UNDEFINED_INT;
        public int artHeadId = 1;
        public int artArmorId = 1;
        public int artWeaponId = 1;
        public List<string> abilities = null;
        /// <summary>
        /// For example, the sentinel -123456 gives -123457, which is not above the sentinel, so the
        /// result is false; 0 gives -1, so the result is true.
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
