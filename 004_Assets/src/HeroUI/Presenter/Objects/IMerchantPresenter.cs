/*
 * Merchant offers plus the waiting-time data inherited from IWaitingTimePresenter.
 */
using System.Collections.Generic;

namespace HeroUI.Presenter.Objects
{
    public interface IMerchantPresenter : IWaitingTimePresenter
    {
        IEnumerable<IMerchantElementPresenter> Items { get; }
    }
}
