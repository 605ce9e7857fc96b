/*
 * A merchant offer whose reward is a regiment upgrade. The title and description come from the
 * upgrade presenter's Name and Description. The upgrade itself is exposed to views, and price and
 * availability come from the base class.
 */
namespace HeroUI.Presenter.Objects
{
    public class MerchantElementUpgradePresenter : MerchantElementPresenter
    {
        private IUpgradePresenter _upgrade;
        
        public MerchantElementUpgradePresenter(IUpgradePresenter upgrade, IPresenterSource source, ParsedMerchantItem merchantItem) : base(source, merchantItem)
        {
            _upgrade = upgrade;
        }

        public override string Title
        {
            get
            {
                return _upgrade.Name;
            }
        }

        public override string Description
        {
            get
            {
                return _upgrade.Description;
            }
        }

        public IUpgradePresenter Upgrade
        {
            get
            {
                return _upgrade;
            }
        }
    }
}
