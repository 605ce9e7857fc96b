/*
 * Aggregates expedition state and is itself a waiting-time presenter. It exposes the slots, all
 * expeditions, the running and claimable ones, and the regiments currently sent out. Notifications
 * are settable Action properties rather than observer lists.
 */
using System;
using System.Collections.Generic;

namespace HeroUI.Presenter.Objects
{
    public interface IExpeditionDataPresenter : IWaitingTimePresenter
    {
        int FinishedExpeditions { get; }
        ExpeditionState State { get; }

        Action OnStateChanged { get; set; }
        Action OnExpeditionFinished { get; set; }
        
        List<IExpeditionSlotPresenter> Slots { get; }
        List<IExpeditionPresenter> Expeditions { get; }

        IExpeditionPresenter RunningExpedition { get; }
        IExpeditionPresenter ClaimableExpedition { get; }

        List<IRegimentPresenter> RegimentsOnExpedition { get; }

        bool Unlocked { get; }

        void ResetRegimentsAndRewards();
        /// <summary>
        /// Assigns a regiment to the slot with the given id. ResetRegimentsAndRewards is the
        /// clearing counterpart.
        /// </summary>
        void UpdateRegimentAndRewards(int slotId, IRegimentPresenter regiment);
    }
}
