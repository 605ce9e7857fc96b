/*
 * Display data for a unit: class, specie, equipment ids and categories, identifiers, level,
 * portrait frame and title. Values come either from the full constructor, where every parameter
 * but the type is optional, or from the copy constructor, which feeds another definition's values
 * into it. Portrait is not stored but is computed on each read from Specie, Type and HeadId.
 */
namespace BattleExtension.Configuration
{
    using Enumerations;
    using System;

    public class UnitViewDefinition : IUnitViewDefinition
    {
        public UnitViewDefinition()
        {
        }

        /// <summary>
        /// Copies the thirteen constructor values. SmoothMove is not a constructor parameter, so
        /// the copy starts with it false.
        /// </summary>
        public UnitViewDefinition(IUnitViewDefinition copyFrom)
            : this(
                  copyFrom.Type, copyFrom.Specie, copyFrom.HeadId, copyFrom.ArmorId,
                  copyFrom.ArmorCategoryId, copyFrom.WeaponId, copyFrom.WeaponCategoryId,
                  copyFrom.UnitId, copyFrom.UnitName, copyFrom.PortraitFrame, copyFrom.PortraitFrameRarity, 
                  copyFrom.Level, copyFrom.I18nTitle)
        {
        }

        /// <summary>
        /// String defaults are empty strings, not null.
        /// </summary>
        public UnitViewDefinition(UnitTypes type, SpecieTypes specie = SpecieTypes.Undefined,
                                  int headId = 0, int armorId = 0, string armorCategoryId = "",
                                  int weaponId = 0, string weaponCategoryId = "",
                                  string unitId = "", string unitName = "",
                                  string portraitFrame = "", string portraitFrameRarity = "", int level = 0,
                                  string i18nTitle = "")
        {
            Type = type;
            Specie = specie;
            HeadId = headId;
            ArmorId = armorId;
            ArmorCategoryId = armorCategoryId;
            WeaponId = weaponId;
            WeaponCategoryId = weaponCategoryId;
            UnitId = unitId;
            UnitName = unitName;
            PortraitFrame = portraitFrame;
            PortraitFrameRarity = portraitFrameRarity;
            Level = level;
            I18nTitle = i18nTitle;
        }

        public UnitTypes Type { get; set; }

        public SpecieTypes Specie { get; set; }

        public int HeadId { get; set; }

        public string ArmorCategoryId { get; set; }

        public int ArmorId { get; set; }

        public string WeaponCategoryId { get; set; }

        public int WeaponId { get; set; }

        public int Level { get; set; }

        public bool SmoothMove { get; set; }

        public string UnitId { get; set; }

        public string UnitName { get; set; }

        public string Portrait { get { return GetPortrait(); } }

        public string PortraitFrame { get; set; }

        public string PortraitFrameRarity { get; set; }

        public string I18nTitle { get; set; }

        /// <summary>
        /// Each number is zero-padded to at least two digits. For example, a specie value of 3, a
        /// type value of 1 and HeadId 7 give "S03_C01_H07", and values of 100 or more print all of
        /// their digits.
        /// </summary>
        private string GetPortrait()
        {
            return string.Format("S{0}_C{1}_H{2}", string.Format("{0:00}", (int)Specie),
                                                   string.Format("{0:00}", (int)Type),
                                                   string.Format("{0:00}", HeadId));
        }
    }
}
