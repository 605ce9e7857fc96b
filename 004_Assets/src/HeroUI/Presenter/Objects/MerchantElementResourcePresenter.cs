/*
 * A merchant offer whose reward is a resource. The title is the resource presenter's TypeName and
 * the description is its Description. The resource presenter is exposed for display, and price and
 * availability come from the base class.
 */
namespace HeroUI.Presenter.Objects
{
    public class MerchantElementResourcePresenter : MerchantElementPresenter
    {
        private IResourcePresenter _resource;
        
        public MerchantElementResourcePresenter(IResourcePresenter resource, IPresenterSource source, ParsedMerchantItem merchantItem) : base(source, merchantItem)
        {
            _resource = resource;
        }

        public override string Title
        {
            get
            {
                return _resource.TypeName;
            }
        }

        public override string Description
        {
            get
            {
                return _resource.Description;
            }
        }

        public IResourcePresenter Resource
        {
            get
            {
                return _resource;
            }
        }
    }
}
