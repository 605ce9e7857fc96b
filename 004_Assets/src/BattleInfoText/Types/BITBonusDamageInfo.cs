/*
 * A bonus or malus share of an attack's damage, shown with its own icon and localized name. The
 * constructors turn a flat part or a multiplier into an unsigned value plus a Positive or Negative
 * comparison. CanShow filters out shares that change nothing.
 */
namespace BattleInfoText.Types
{
    using BattleInfoText.Viewers;
    using BattleLogic;
    using HeroUI.Presenter.Objects;

    // A share of an attack's damage that a bonus or malus adds or takes: its icon, its name and its amount.
    public class BITBonusDamageInfo : BITDamageInfo
    {
        /// <summary>
        /// A zero, physical, positive placeholder; Icon and Text stay null.
        /// </summary>
        public BITBonusDamageInfo() : base(0, DamageType.Physical, ComparisionType.Positive)
        {
        }

        /// <summary>
        /// The amount is shown unsigned and its sign picks the comparison: an Amount of -5 gives 5
        /// with Negative, and 3 gives 3 with Positive.
        /// </summary>
        public BITBonusDamageInfo(DamagePart part, DamageType damageType)
            : base(System.Math.Abs(part.Amount), damageType, part.Amount < 0 ? ComparisionType.Negative : ComparisionType.Positive)
        {
            Icon = NamingConventions.Assets.DamageBonusIcon(part.Type);
            // The localization key is "BIT_" followed by the part type's text.
            Text = LocalizationManager.GetLocalizedString("BIT_" + part.Type);
        }

        /// <summary>
        /// The multiplier itself is the value, passed with the extra true flag; a multiplier below
        /// 1 is Negative, so 0.8 is Negative and 1.5 is Positive.
        /// </summary>
        public BITBonusDamageInfo(DamageMultiplier multiplier, DamageType damageType)
            : base((float)multiplier.Multiplier, damageType, multiplier.Multiplier < 1 ? ComparisionType.Negative : ComparisionType.Positive, true)
        {
            Icon = NamingConventions.Assets.DamageBonusIcon(multiplier.Type);
            Text = LocalizationManager.GetLocalizedString("BIT_" + multiplier.Type);
        }

        public string Icon { get; set; }

        public string Text { get; set; }

        /// <summary>
        /// A zero part adds nothing, so it is not shown.
        /// </summary>
        public static bool CanShow(DamagePart part)
        {
            return part.Amount != 0;
        }

        /// <summary>
        /// A multiplier of exactly 1 leaves damage unchanged, so it is not shown.
        /// </summary>
        public static bool CanShow(DamageMultiplier multiplier)
        {
            return multiplier.Multiplier != 1;
        }

        /// <summary>
        /// Overridden so that the visitor's BITBonusDamageInfo overload is chosen instead of the
        /// BITDamageInfo one.
        /// </summary>
        public override BITViewer GetViewerForRenderKeyAccept(IBITDisplayInfoVisitor visitor, string key)
        {
            return visitor.GetViewerForRenderKey(this, key);
        }
    }
}
