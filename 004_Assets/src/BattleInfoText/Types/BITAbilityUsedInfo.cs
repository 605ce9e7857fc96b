/*
 * A generic icon text for an ability used: the ability type's attack icon and its localized title.
 */
namespace BattleInfoText.Types
{
    using BattleExtension.Enumerations;

    public class BITAbilityUsedInfo : BITGenericIconTextInfo
    {
        public BITAbilityUsedInfo(AbilityTypes ability) : base(NamingConventions.Assets.RegimentAttackIconByType(ability), LocalizationManager.GetLocalizedString(NamingConventions.Localization.AbilityTitle(ability)))
        {
        }
    }
}
