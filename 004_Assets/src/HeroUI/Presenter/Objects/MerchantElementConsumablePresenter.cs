/*
 * A merchant offer whose reward is a consumable. Title and description come from the consumable's
 * localized strings. Id, discount, cost, sold-out state and reward come from the base class's
 * merchant item.
 */
namespace HeroUI.Presenter.Objects
{
    public class MerchantElementConsumablePresenter : MerchantElementPresenter
    {
        public MerchantElementConsumablePresenter(IConsumablePresenter consumable, IPresenterSource source, ParsedMerchantItem merchantItem) : base(source, merchantItem)
        {
            Consumable = consumable;
        }

		public IConsumablePresenter Consumable { get; private set; }

        public override string Title
        {
            get
            {
                return Consumable.LocalizedName;
            }
        }

        public override string Description
        {
            get
            {
                return Consumable.LocalizedDescription;
            }
        }
    }
}
