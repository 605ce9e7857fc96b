namespace BattleInfoText.Types
{
    using BattleLogic.Abilities;

    // A rule that forbade an action, shown over the unit.
    public class BITRuleTextInfo : BITGenericIconTextInfo
    {
        /// <summary>
        /// The localization key is "BIT_Rule_" followed by the enum name. The text has no icon.
        /// </summary>
        public BITRuleTextInfo(InvalidActionType reason) : this(LocalizationManager.GetLocalizedString("BIT_Rule_" + reason))
        {
        }

        public BITRuleTextInfo(string rule) : base(string.Empty, rule)
        {
        }
    }
}
