/*
 * Base for merchant offers. It reads id, discount, cost, sold-out flag and reward straight from a
 * parsed merchant item on each access, while subclasses supply only the title and description.
 * Cost goes through the presenter source each time, and each read of Reward builds a new Reward
 * object.
 */
namespace HeroUI.Presenter.Objects
{
    public abstract class MerchantElementPresenter : IMerchantElementPresenter
    {
        private ParsedMerchantItem _item;
        private IPresenterSource _source;

        public MerchantElementPresenter(IPresenterSource source, ParsedMerchantItem item)
        {
            _source = source;
            _item = item;
        }

        public string Id
        {
            get
            {
                return _item.id;
            }
        }

        public abstract string Title { get; }
        public abstract string Description { get; }

        public bool HasDiscount
        {
            get
            {
                // A zero or negative discount counts as no discount, while DiscountAmount still
                // returns the raw value.
                return _item.discount > 0;
            }
        }

        public double DiscountAmount
        {
            get
            {
                return _item.discount;
            }
        }

        public ICostPresenter Cost
        {
            get
            {
                return _source.GetCost(_item.cost.resource, _item.cost.amount);
            }
        }

        public bool IsSoldOut
        {
            get
            {
                // Mirrors the item's used flag, so it changes only when a new parsed item is
                // supplied.
                return _item.used;
            }
        }

        public Reward Reward
        {
            get
            {
				return new Reward(_item.reward, null);
            }
        }
    }
}
