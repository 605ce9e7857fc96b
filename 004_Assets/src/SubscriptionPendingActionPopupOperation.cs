using System;
using System.Collections.Generic;
using HeroUI;
using HeroUI.Presenter.Objects;

/// <summary>
/// Shows a subscription's pending action on the world map: the rewards of a shipment, or the thank you popup
/// when the subscription ended; the action is claimed when shown.
/// </summary>
public class SubscriptionPendingActionPopupOperation : QueueablePopupOperation
{
    /// <summary>
    /// True shows the thank you popup; false shows the shipment's rewards.
    /// </summary>
    private bool _ended;
    private ISubscriptionPresenter _subscription;
    private List<Reward> _rewards;
    private Action _claim;

    public SubscriptionPendingActionPopupOperation(bool ended, ISubscriptionPresenter subscription, List<Reward> rewards, Action claim)
    {
        _ended = ended;
        _subscription = subscription;
        _rewards = rewards;
        _claim = claim;
    }

    public override void Execute(IUIExecutor executor, IPopupFactory popupFactory)
    {
        // The action is claimed before anything is shown, whichever branch follows.
        _claim();
        if (_ended)
        {
            ((PopupFactory)popupFactory).ShowSubscriptionEndedPopup(_subscription, Finish);
        }
        else
        {
            executor.ShowLiberationRewards(_rewards);
        }
    }

    /// <summary>
    /// A refresh ends the operation without showing anything.
    /// </summary>
    public override void Refresh()
    {
        Finish();
    }
}
