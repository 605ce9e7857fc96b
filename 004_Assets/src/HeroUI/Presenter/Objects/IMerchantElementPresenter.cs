/*
 * One merchant offer: its cost, reward, title and description, a sold-out flag, and a discount
 * flag with a Double amount.
 */
using System;

namespace HeroUI.Presenter.Objects
{
    public interface IMerchantElementPresenter
    {
        String Id { get; }
        Boolean IsSoldOut { get; }
        ICostPresenter Cost { get; }
        Boolean HasDiscount { get; }
        Double DiscountAmount { get; }
        Reward Reward { get; }
        String Title { get; }
        String Description { get; }
    }
}
