/*
 * Presents a merchant as a WaitingTimePresenter built from the merchant's regeneration time and
 * cost, plus a list of offers. Reading Items rebuilds the offers from the parsed merchant each
 * time. Each parsed entry is turned into the offer subclass that matches its reward type. Items
 * and upgrades are resolved through the presenter source, consumables through the view presenter,
 * and resources are built directly from the reward's name and amount.
 */
using System.Collections.Generic;

namespace HeroUI.Presenter.Objects
{
    public class MerchantPresenter : WaitingTimePresenter, IMerchantPresenter, IWaitingTimePresenter
    {
        private ParsedMerchant _merchant;
        private IPresenterSource _source;
        private IViewPresenter _viewPresenter;

        public MerchantPresenter(IPresenterSource source, IViewPresenter viewPresenter, ParsedMerchant merchant, ICostPresenter regenerationCost) 
            : base(0, merchant.regenerationTime, regenerationCost, true)
        {
            _source = source;
            _merchant = merchant;
            _viewPresenter = viewPresenter;
        }

        public IEnumerable<IMerchantElementPresenter> Items
        {
            get { return getLazyItems(); }
        }

        /// <summary>
        /// Keeps the order of the merchant's entries. Type strings are matched exactly and
        /// case-sensitively, and any other type is skipped without error. For example, entries of
        /// type "item", "resource" and "bonus" yield two offers, the item first and then the
        /// resource.
        /// </summary>
        private IEnumerable<IMerchantElementPresenter> getLazyItems()
        {
            var result = new List<IMerchantElementPresenter>();
            foreach (var merchantItem in _merchant.items)
            {
                var reward = merchantItem.reward;
                switch (reward.type)
                {
                    case "item":
                        IItemPresenter item = _source.GetRewardItem(reward.name);
                        result.Add(new MerchantElementItemPresenter(item, _source, merchantItem));
                        break;

                    case "regimentUpgrade":
                        IUpgradePresenter upgrade = _source.GetUpgrade(reward.name);
                        result.Add(new MerchantElementUpgradePresenter(upgrade, _source, merchantItem));
                        break;

                    // The reward's name and amount go straight into a reward resource presenter,
                    // with no lookup through the source.
                    case "resource":
                        var resource = new Rewards.RewardResourcePresenter(merchantItem.reward.name, merchantItem.reward.amount);
                        result.Add(new MerchantElementResourcePresenter(resource, _source, merchantItem));
                        break;

                    case "consumable":
                        IConsumablePresenter consumable = _viewPresenter.GetConsumable(merchantItem.reward.name);
                        result.Add(new MerchantElementConsumablePresenter(consumable, _source, merchantItem));
                        break;
                }
            }

            return result;
        }
    }
}
