/*
 * Whether an expedition slot is unlocked or locked, as read from IExpeditionSlotPresenter.State.
 */
namespace HeroUI.Presenter.Objects
{
    public enum ExpeditonSlotState
    {
        Unlocked,
        Locked
    }
}
