/*
 * Holds a resource type and an amount, built either from plain values or from a parsed shop cost.
 * Icon, type name and description are looked up from the type on each access. The hard-currency
 * conversion properties are set by other code and are not computed here.
 */
using NamingConventions;

namespace HeroUI.Presenter.Objects
{
    /// <summary>
    /// Presenter for an amount of a resource to pay; gold that the player lacks may be paid in hard currency.
    /// </summary>
    public class CostPresenter : ICostPresenter
    {
        public CostPresenter(string type, int amount)
        {
            Type = type;
            Amount = amount;
        }

        public CostPresenter(ParsedShopConfigCost cost)
            : this(cost.resource, cost.amount)
        {
            // Only this constructor sets Substitutable; the plain constructor leaves it false.
            Substitutable = cost.substitutable;
        }

        public string Type { get; private set; }

        /// <summary>
        /// Stored as a float even though both constructors pass an int, so LocalizedCost prints a
        /// float. Example: 250 prints "250".
        /// </summary>
        public float Amount { get; private set; }

        public string IconName
        {
            get { return Assets.RewardChestSupplyIcon(Type); }
        }

        public string TypeName
        {
            get { return Localization.SupplyTitle(Type); }
        }

        public string Description
        {
            get { return LocalizationManager.GetLocalizedString(Localization.ResourceRewardTooltipDescription(Type)); }
        }

        public bool Substitutable { get; private set; }

        public bool CostsZero
        {
            // A negative amount also counts as free.
            get { return Amount <= 0; }
        }

        public string LocalizedCost
        {
            get { return Amount.ToString(); }
        }

        public bool HasHCConversion { get; set; }

        public int HCAmount { get; set; }

        public int MissingGold { get; set; }
    }
}
