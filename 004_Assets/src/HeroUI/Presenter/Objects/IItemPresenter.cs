/*
 * Presents an item that may stand for several equal items: Ids and ContainsId cover the group,
 * alongside a single Id, BaseId and the Amount count. It also implements the waiting-time,
 * fusing-start and fusing observer interfaces, so it can be registered wherever those observers
 * are accepted. Forging data covers costs, duration, affordability with and without HC, validity
 * and the current forging timer. The equip helpers relate the item to regiments through star
 * levels.
 */
using System;
using System.Collections.Generic;
using HeroUI.Presenter.Observers;
using HeroUI.Presenter.Objects;

namespace HeroUI.Presenter.Objects
{
    public interface IItemPresenter:
        IWaitingTimeObserver, 
        IItemStartFusingObserver, 
        IItemFusingObserver
    {
        
        string BaseId { get; }
        StatefulItem Stateful { get; }

        Boolean ContainsId(String id);

        int Amount();
        /// <summary>
        /// SellAmount is writable and separate from Amount(), which is a method.
        /// </summary>
        int SellAmount { get; set; }


        List<String> Ids { get; }

        string Id { get; }

        ISlotPresenter Slots { get; }

        string Icon { get; }

        string ItemGroup { get; }

        string LocalizedName { get; }

        string LocalizedDescription { get; }

        int Level { get; }

        string Rarity { get; }

        int RarityLevel { get; }

        IWaitingTimePresenter CurrentForging { get; }

        List<IStatPresenter> AffectedStats { get; }

        /// <summary>
        /// This is read next to AffectedStats to show stat values before and after fusing.
        /// </summary>
        List<IStatPresenter> AffectedStatsAfterFusing { get; }

        List<ICostPresenter> ForgingCosts { get; }

        IEnumerable<ICostPresenter> MissingResources { get; }

        bool IsForgingAffordable { get; }
        bool IsForgingAffordableWithHC { get; }

        IValidityPresenter ForgingValidity { get; }

        List<ICostPresenter> SellRewards { get; }

        int ForgingDuration { get; }

        void ListenForgingValidity(IItemForgingValidityObserver observer);
        void UnlistenForgingValidity(IItemForgingValidityObserver observer);

        void ListenFusing(IItemFusingObserver observer);
        void UnlistenFusing(IItemFusingObserver observer);

        void ListenFusingStarted(IItemStartFusingObserver observer);
        void UnlistenFusingStarted(IItemStartFusingObserver observer);

        List<IRegimentPresenter> RegimentsAbleToEquip();
        bool CanBeEquippedByRegimentOfStarLevel(int regimentStarLevel);
        int GetRequiredStarLevel();
        IRegimentPresenter GetEquippedBy();

        bool IsImprovement { get; }

        /// <summary>
        /// Takes the currently equipped item as the baseline for the comparison.
        /// </summary>
        Boolean IsImprovementComparedTo(IItemPresenter equipped);

        bool IsUpgrading { get; }
        
        bool HasLightning { get; }
    }
}
