/*
 * A roster-wide summary. It gives regiment counts split into expedition, sick, available and
 * total, the soldiers left to recover, and a shared recovery timer. Listen pairs cover recovery
 * and purchase events.
 */
using HeroUI.Presenter.Observers;

namespace HeroUI.Presenter.Objects
{
    public interface IRegimentCollection
    {
        IRecoveringWaitingTimePresenter Recovery { get; }

        void ListenRecovery(IRegimentRecoveringObserver observer);
        void UnlistenRecovery(IRegimentRecoveringObserver observer);

        void ListenPurchase(IRegimentPurchaseObserver observer);
        void UnlistenPurchase(IRegimentPurchaseObserver observer);

        bool IsAnyRegimentRecovering { get; }

        int TotalSoldiersToRecover { get; }

        int NumExpeditionRegiments { get; }
        int NumSickRegiments { get; }
        int NumAvailableRegiments { get; }
        int NumTotalRegiments { get; }
    }
}
