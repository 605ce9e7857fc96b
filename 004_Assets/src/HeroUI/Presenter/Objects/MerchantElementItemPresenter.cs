/*
 * A merchant offer whose reward is an item. The title and description are the item presenter's
 * localized name and description, and the item itself is exposed so views can show its details.
 * Pricing and stock come from the base class.
 */
namespace HeroUI.Presenter.Objects
{
    public class MerchantElementItemPresenter : MerchantElementPresenter
    {
        private IItemPresenter _item;
        
        public MerchantElementItemPresenter(IItemPresenter item, IPresenterSource source, ParsedMerchantItem merchantItem) : base(source, merchantItem)
        {
            _item = item;
        }

        public override string Title
        {
            get
            {
                return _item.LocalizedName;
            }
        }

        public override string Description
        {
            get
            {
                return _item.LocalizedDescription;
            }
        }

        public IItemPresenter Item
        {
            get
            {
                return _item;
            }
        }
    }
}
