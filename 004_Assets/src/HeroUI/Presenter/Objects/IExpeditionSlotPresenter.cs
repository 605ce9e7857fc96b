/*
 * One expedition slot: its lock state, unlock cost, goal and needed expedition counts, and a
 * CanUnlock flag.
 */
namespace HeroUI.Presenter.Objects
{
    public interface IExpeditionSlotPresenter
    {
        int ConfigIndex { get; }
        string Id { get; }
        ExpeditonSlotState State { get; }
        ICostPresenter Cost { get; }
        int GoalExpeditions { get; }
        int NeededExpeditions { get; }
        bool CanUnlock { get; }
    }
}
