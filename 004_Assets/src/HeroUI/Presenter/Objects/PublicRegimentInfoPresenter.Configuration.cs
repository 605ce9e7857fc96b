/*
 * Turns a regiment's configuration (regConfig) into the values the regiment screens show: raw
 * title keys, localized class, narrative and species names, movement and damage type, rank text, a
 * species-class hash and the sort order. The xp, score, decimate, ability, stats and star-list
 * members return zero, an empty string or null instead of real data. RankName formats the current
 * Level. The two star configs go through GetStarConfig with StarLevel.
 */
namespace HeroUI.Presenter.Objects
{
    using System.Collections.Generic;
    using BattleLogic.Units;

    /// <summary>
    /// Presenter for PublicRegimentInfo objects: what the regiment's configuration tells. Another player's regiment
    /// comes without xp, score, stats, abilities and promotions, so those are not supported.
    /// </summary>
    public partial class PublicRegimentInfoPresenter
    {
        public string Name
        {
            // Returns the raw title key, not localized text; callers localize it, as
            // RegimentNameStatPresenter does through LocalizationManager.
            get { return this.regConfig._I18nTitle; }
        }

        public string Description
        {
            get { return this.regConfig._I18nDesc; }
        }

        public string ClassName
        {
            get { return NamingConventions.Localization.UnitTypePlural(this.regConfig.unitType); }
        }

        public MovementType MovementType
        {
            // Any value other than exactly "Walking" maps to Flying, including another casing or
            // null.
            get { return this.regConfig.movementType == "Walking" ? MovementType.Walking : MovementType.Flying; }
        }

        public string Narrative
        {
            get { return NamingConventions.Localization.RegimentNarrative(this.regConfig.id); }
        }

        public string SpeciesName
        {
            get { return NamingConventions.Localization.SpeciesTitle(this.regConfig.species); }
        }

        public string DamageType
        {
            // Only the Mage unit type counts as magical; every other type yields "Physical", which
            // StatsPresenter passes on to its damage type row.
            get { return this.regConfig.unitType == UnitType.Mage ? "Magical" : "Physical"; }
        }

        public string RankName
        {
            // Formatted by the same helper that a training set uses for its required level.
            get { return this.LocalizedRankNameForLevel(this.Level); }
        }

        public string LocalizedRankNameForLevel(int level)
        {
            return NamingConventions.Localization.LocalizedRegimentRankAsNumber(level);
        }

        public string SpeciesClassHash
        {
            // Built from the numeric values of the unit type and species enums, not from their
            // names.
            get { return NamingConventions.Assets.SpeciesClassHashRaw((int)this.regConfig.unitType, (int)this.regConfig.species); }
        }

        public int SortId
        {
            get { return this.regConfig.sortId; }
        }

        #region not supporting

        /// <summary>
        /// The xp members report zero, and StatsPresenter leaves out its XP row whenever MaxLevelXP
        /// is 0.
        /// </summary>
        public int CurrentXP
        {
            get { return 0; }
        }

        public int MaxLevelXP
        {
            get { return 0; }
        }

        public int MaxLevelXPFor(int level)
        {
            return 0;
        }

        public float LevelProgress
        {
            get { return 0; }
        }

        public string XPProgressString
        {
            get { return string.Empty; }
        }

        public double RegimentScore
        {
            get { return 0; }
        }

        public List<IDecimatePresenter> DecimateTargets
        {
            // These list members and Stats return null rather than empty lists, so callers must
            // check before iterating.
            get { return null; }
        }

        public string DecimateTargetsCSV
        {
            get { return string.Empty; }
        }

        public List<IAbilityPresenter> Abilities
        {
            get { return null; }
        }

        public IStatsPresenter Stats
        {
            get { return null; }
        }

        public List<IStarPromotionPresenter> StarLevelConfigs
        {
            get { return null; }
        }

        public IStarPromotionPresenter CurrentStarConfig
        {
            // NextStarConfig passes StarLevel + 1 to the same lookup.
            get { return this.GetStarConfig(this.StarLevel); }
        }

        public IStarPromotionPresenter NextStarConfig
        {
            get { return this.GetStarConfig(this.StarLevel + 1); }
        }

        #endregion
    }
}
