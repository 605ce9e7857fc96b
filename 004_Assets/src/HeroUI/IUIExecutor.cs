/*
 * Declares the UI navigation surface: commands that open, close or return to screens and popups,
 * plus queries and observer hooks over the current UI state. Callers pass presenters, points of
 * interest or reward data so the target screen opens already focused on them. A float named
 * animationDelay on several calls sets the delay before that screen's animation. State-change
 * observers are added and removed through a matching register and unregister pair.
 */
using System.Collections.Generic;
using HeroUI.Presenter.Objects;
using UnityEngine;

namespace HeroUI
{
    /// <summary>
    /// Reasons a regiment cannot be used yet. Locked is pinned to 0, so Unlockable,
    /// PlaceholderAndWeHaveInfo and PlaceholderAndNobodyKnowsYetWhatItsGoingToBe take 1, 2 and 3.
    /// </summary>
    internal enum UnavailableRegimentState
    {
        Locked = 0,
        Unlockable,
        PlaceholderAndWeHaveInfo,
        PlaceholderAndNobodyKnowsYetWhatItsGoingToBe
    }

    /// <summary>
    /// Besides navigation commands, implementations expose the current screen state and notify
    /// IFsmStateChangeObserver instances when it changes.
    /// </summary>
    public interface IUIExecutor
    {
        void ResetToInit();
        /// <summary>
        /// CloseState has no answer in its signature, while CloseRequest is the asking form that
        /// matches the bool CloseRequest on state handlers and view delegates.
        /// </summary>
        void CloseState();
        void CloseRequest();
        void OpenNavigationRoot();
        void OpenWorldMap();
        void OpenHarbour();
        /// <summary>
        /// The three overloads differ by what the harbour opens with: nothing, a shop item to open
        /// automatically, or a point of interest.
        /// </summary>
        void OpenHarbour(IShopItemPresenter autoOpen);
        void OpenHarbour(PointOfInterest poi);
        void OpenMerchant(PointOfInterest poi);
        void OpenExpeditions(PointOfInterest poi);
        void OpenBrigandIsland(PointOfInterest poi);
        void OpenBrigandIslandState(State state);
        void OpenMissonBriefing(IMissionPresenter mission);
        void OpenPointOfInterest(PointOfInterest poi);
        void ShowLiberationRewards(IEnumerable<Reward> rewards);
        void ShowLeaderboardRewards(LeaderboardRewardsViewData rewards);
        void ShowLeaderboardAnimRewards(List<Reward> rewards, string leaderboardRank );
        void ShowLeaderboardNewSeason(string season);
        void ShowLeaderboardBracketChanged(string bracket);
        void ShowNotificationPopup(string message);
        void ShowGatchaRewards(IShopItemPresenter shopItem);
        /// <summary>
        /// Takes the delay for the opening animation, as do the other calls with an animationDelay
        /// parameter.
        /// </summary>
        void OpenBattleLog(float animationDelay);
        void OpenLeaderboard(float animationDelay);
        void OpenInventory(float animationDelay);
        void OpenBarracks(float animationDelay);
        void OpenBarracksWithRegiment(IRegimentPresenter reg);
        void BackToBarracks(bool showBuildInAnimation);
        void BackToBarracksAfterEquip(IRegimentPresenter reg, IItemPresenter item, IStatsPresenter prevComparedStats);
        /// <summary>
        /// The callback receives the item picked for the regiment. The OpenUnitItems overloads take
        /// the same callback shape.
        /// </summary>
        void ActivePortraitSelected(IRegimentPresenter regiment, System.Action<IItemPresenter> onItemSelected);
        void SamePortraitSelected();
        void LockedPortraitSelected(IRegimentPresenter regiment);
        void RecoveringPortraitSelected(IRegimentPresenter regiment);
        void OpenUnitStatsInfo (IRegimentPresenter reg);
        void OpenUnitItems(IRegimentPresenter regiment, ISlotPresenter slot, System.Action<IItemPresenter> onItemSelected);
        void OpenUnitItems(IRegimentPresenter regiment, IItemPresenter item, System.Action<IItemPresenter> onItemSelected);
        void OpenUnitAbility(IRegimentPresenter regiment, IAbilityPresenter ability);
        void OpenLockedUnitAbility(IRegimentPresenter regiment, IAbilityPresenter ability);
        void UnlockUnit(IRegimentPresenter unit);
        void ShowPromotionRewards(Screens.Barracks.PromotionInformation info);
        void OpenForgeUnits(float animationDelay);
        void OpenForgeUnitsWithItem(IItemPresenter item);
        void OpenForgeUnitsWithUnitAndItem(IRegimentPresenter regiment, IItemPresenter item);
        void OpenCurrentForging(IItemPresenter item, System.Action<IRegimentPresenter, IItemPresenter> onItemTapped);
        void BackToForge();
        void OnRecoveryCompleted();
        void NavBarBarracksButtonPressed(float animationDelay);
        void NavBarDrillSergeantButtonPressed(float animationDelay);
        void NavBarDailyLoginRewardsButtonPressed();
        void DailyLoginRewardsPendingActionExecuted(IDailyLoginRewardPresenter reward);
        void OpenDrillSergeant(float animationDelay);
        void OpenDrillSergeantWithUnit(IRegimentPresenter reg);
        void OpenDrillSergeantWithUnitAndUpgrade(IRegimentPresenter reg, IUpgradePresenter upgrade);

        /// <summary>
        /// CurrentState, IsInState and GetSuperstateOrReturnSameStateOf let callers check where the
        /// UI is, including when the current state sits inside a superstate.
        /// </summary>
        State CurrentState { get; }
        bool IsInState(State state);
        State GetSuperstateOrReturnSameStateOf(State state);
        /// <summary>
        /// Pair each registration with UnregisterStateChangedObserver once the observer's owner is
        /// disposed.
        /// </summary>
        void RegisterStateChangedObserver(IFsmStateChangeObserver observer);
        void UnregisterStateChangedObserver(IFsmStateChangeObserver observer);

    }
}
