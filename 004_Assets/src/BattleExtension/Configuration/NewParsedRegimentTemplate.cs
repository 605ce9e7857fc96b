/*
 * Plain fields that LitJSON fills for a regiment template. Keys the JSON may omit get defaults:
 * art ids of 1, empty art categories and title, walking movement, and a sentinel species.
 */
using System.Collections.Generic;

namespace BattleExtension.Configuration
{
    public class NewParsedRegimentTemplate
    {
        public static int UNDEFINED_INT = -123456;
        public static double UNDEFINED_DOUBLE = -123456.0;

        public string id;
        public string templateId;
        public string attackType;
        public int species = UNDEFINED_INT;
        public int artHeadId = 1;
        public string artArmorCategoryId = string.Empty;
        public int artArmorId = 1;
        public string artWeaponCategoryId = string.Empty;
        public int artWeaponId = 1;
		public string movementType = "Walking";
		public string i18nTitle = string.Empty;
        public List<string> abilities;

        public NewParsedRegimentTemplate() { }

        /// <summary>
        /// Sentinel test: UNDEFINED_INT gives -123457 &gt; -123456, which is false, while any value
        /// from -123454 upward gives true.
        /// </summary>
        public bool IsDefined(int value)
        {
            return (value - 1) > UNDEFINED_INT;
        }

        public bool IsDefined(double value)
        {
            return (value - 1) > UNDEFINED_DOUBLE;
        }
    }
}
