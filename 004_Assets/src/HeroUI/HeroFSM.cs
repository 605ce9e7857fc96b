/*
 * Drives the hero UI's screen navigation with a hierarchical Stateless state machine. Public
 * methods fire triggers, and many of those triggers carry typed payloads such as regiments, items,
 * points of interest or animation delays; Start registers those payload types. Each configured
 * state's entry and exit handlers forward the state and its payload to the IViewDelegate, then
 * notify registered observers and the tutorial controller. The constructor builds the machine at
 * the given default state and runs Start once. Every state configured here sits below Init through
 * its superstate chain, so Init's permits act as global shortcuts unless a substate overrides the
 * same trigger. A trigger with no permit anywhere in that chain is logged and answered by opening
 * the world map.
 */
using System;
using System.Linq;
using Stateless;
using HeroUI.Screens;
using HeroUI.Presenter.Objects;
using System.Collections;
using HeroUI.Presenter;
using HeroUI.Screens.Barracks;
using System.Collections.Generic;
namespace HeroUI
{
    /// <summary>
    /// Screen navigation executor; its only mutable state is the machine itself and the observer
    /// list, and all screen work is delegated to the view delegate.
    /// </summary>
    public class HeroFSM : IUIExecutor
    {
        /// <summary>
        /// The underlying Stateless machine; its current state is the innermost active screen, and
        /// superstates are implied by the SubstateOf chains set up in Start.
        /// </summary>
        private StateMachine<State, Trigger> fsm;
        /// <summary>
        /// Typed trigger handles like this one are assigned in Start; firing through a handle
        /// passes its arguments to the matching OnEntryFrom handlers, and Stateless checks those
        /// arguments against the registered types.
        /// </summary>
        private StateMachine<State, Trigger>.TriggerWithParameters<IRegimentPresenter> _openBarracksWithRegimentTrigger;
        private StateMachine<State, Trigger>.TriggerWithParameters<IRegimentPresenter, ISlotPresenter, Action<IItemPresenter>> _openUnitItemsWithRegimentAndItemSlot;
        private StateMachine<State, Trigger>.TriggerWithParameters<IRegimentPresenter, IItemPresenter, Action<IItemPresenter>> _openUnitItemsWithRegimentAndItem;
        private StateMachine<State, Trigger>.TriggerWithParameters<IItemPresenter> _openForgeUnitsWithItem;
        private StateMachine<State, Trigger>.TriggerWithParameters<IRegimentPresenter, IItemPresenter> _openForgeUnitsWithRegimentAndItem;
        private StateMachine<State, Trigger>.TriggerWithParameters<IRegimentPresenter> _openUnitStatsWithRegimentTrigger;
        private StateMachine<State, Trigger>.TriggerWithParameters<IRegimentPresenter, IAbilityPresenter> _openUnitAbilityWithRegimentAndAbility;
        private StateMachine<State, Trigger>.TriggerWithParameters<IRegimentPresenter, IAbilityPresenter> _openLockedUnitAbilityWithRegimentAndAbility;
        private StateMachine<State, Trigger>.TriggerWithParameters<IItemPresenter> _openForgeArmouryWithItem;
        private StateMachine<State, Trigger>.TriggerWithParameters<IItemPresenter, Action<IRegimentPresenter, IItemPresenter>> _openCurrentForging;
        private StateMachine<State, Trigger>.TriggerWithParameters<IRegimentPresenter> _openDrillSergeantWithUnit;
        private StateMachine<State, Trigger>.TriggerWithParameters<IRegimentPresenter, IUpgradePresenter> _openDrillSergeantWithUnitAndUpgrade;
        private StateMachine<State, Trigger>.TriggerWithParameters<IRegimentPresenter> _lockedPortraitWithRegimentTrigger;
        private StateMachine<State, Trigger>.TriggerWithParameters<IRegimentPresenter> _recoveringPortraitSelectedWithRegimentTrigger;
        private StateMachine<State, Trigger>.TriggerWithParameters<IRegimentPresenter, Action<IItemPresenter>> _activePortraitSelectedWithRegimentTrigger;
        /// <summary>
        /// Bound to Trigger.BackToBarracksWithRefresh, which only UnitItems permits; it carries the
        /// equipped item, regiment and previous stats into Barracks' entry handler.
        /// </summary>
        private StateMachine<State, Trigger>.TriggerWithParameters<ItemEquippedEvent> _equipItemTrigger;
        /// <summary>
        /// Bound to Trigger.BackToBarracks; the AnimationInformation it carries is built by
        /// BackToBarracks with a zero delay.
        /// </summary>
        private StateMachine<State, Trigger>.TriggerWithParameters<AnimationInformation> _backToBarracksTrigger;
        private StateMachine<State, Trigger>.TriggerWithParameters<AnimationInformation> _openForgeUnitsWithDelay;
        private StateMachine<State, Trigger>.TriggerWithParameters<AnimationInformation> _openDrillSergeantWithDelay;
        private StateMachine<State, Trigger>.TriggerWithParameters<AnimationInformation> _openBarracksWithDelay;
        private StateMachine<State, Trigger>.TriggerWithParameters<AnimationInformation> _openInventoryWithDelay;
        private StateMachine<State, Trigger>.TriggerWithParameters<AnimationInformation> _openBattleLogWithDelay;
        private StateMachine<State, Trigger>.TriggerWithParameters<AnimationInformation> _openLeaderboardWithDelay;
        private StateMachine<State, Trigger>.TriggerWithParameters<AnimationInformation> _onNavBarBarracksPressedWithDelay;
        private StateMachine<State, Trigger>.TriggerWithParameters<AnimationInformation> _onNavBarDrillSgtPressedWithDelay;
        /// <summary>
        /// Carries a UnitRecoveryEvent from UnitRecovery back into Barracks; OnRecoveryCompleted
        /// fills it with a freshly constructed, empty event.
        /// </summary>
        private StateMachine<State, Trigger>.TriggerWithParameters<UnitRecoveryEvent> _onRecoveryCompletedTrigger;
        private StateMachine<State, Trigger>.TriggerWithParameters<UnitUnlockedEvent> _onUnitUnlockedTrigger;
        private StateMachine<State, Trigger>.TriggerWithParameters<IMissionPresenter> _openMissionBriefingTrigger;
        private StateMachine<State, Trigger>.TriggerWithParameters<PointOfInterest> _openPointOfInterestTrigger;
        private StateMachine<State, Trigger>.TriggerWithParameters<IEnumerable<Reward>> _showLiberationRewards;
        private StateMachine<State, Trigger>.TriggerWithParameters<LeaderboardRewardsViewData> _showLeaderboardRewards;
        private StateMachine<State, Trigger>.TriggerWithParameters<string> _showLeaderboardNewSeason;
        private StateMachine<State, Trigger>.TriggerWithParameters<string> _showLeaderboardBracketChanged;
        private StateMachine<State, Trigger>.TriggerWithParameters<string> _showNotificationPopup;
        private StateMachine<State, Trigger>.TriggerWithParameters<IShopItemPresenter> _showGatchaRewards;
        private StateMachine<State, Trigger>.TriggerWithParameters<IShopItemPresenter> _openHarbourTrigger;
        private StateMachine<State, Trigger>.TriggerWithParameters<PointOfInterest> _openHarbourPoiTrigger;
        private StateMachine<State, Trigger>.TriggerWithParameters<PointOfInterest> _openBrigandIslandPoiTrigger;
        private StateMachine<State, Trigger>.TriggerWithParameters<PointOfInterest> _openMerchantPoiTrigger;
        private StateMachine<State, Trigger>.TriggerWithParameters<PointOfInterest> _openExpeditionsPoiTrigger;
        private StateMachine<State, Trigger>.TriggerWithParameters<PromotionInformation> _showPromotionRewardsTrigger;
        private StateMachine<State, Trigger>.TriggerWithParameters<List<Reward>, string> _showLeaderboardAnimRewards;
        private StateMachine<State, Trigger>.TriggerWithParameters<IDailyLoginRewardPresenter> _dailyLoginRewardsPendingActionExecutedTrigger;

        /// <summary>
        /// Observers told about every state entry; Register and Unregister keep at most one copy of
        /// each observer.
        /// </summary>
        private List<IFsmStateChangeObserver> _stateChangeObservers = new List<IFsmStateChangeObserver>();
        private ScreenServices _screenServices;
        /// <summary>
        /// Receives every transition, entry, exit and close request; this class only decides which
        /// state comes next and never builds any screen itself.
        /// </summary>
        private IViewDelegate _viewDelegate;

        /// <summary>
        /// The machine starts directly in defaultState without running that state's entry handlers,
        /// and Start then wires up all triggers and states before the instance is returned.
        /// </summary>
        public HeroFSM(IViewDelegate viewDelegate, State defaultState, ScreenServices screenServices)
        {
            _viewDelegate = viewDelegate;
            _screenServices = screenServices;
            fsm = new StateMachine<State, Trigger>(defaultState);
            Start();
        }

        /// <summary>
        /// Assumed to run once: the constructor already calls it, and Stateless rejects a second
        /// SetTriggerParameters for the same trigger, so a repeat call would fail partway through.
        /// </summary>
        public void Start()
        {
            // These handles must exist before the Configure calls below, because OnEntryFrom takes
            // the handle itself; configuring first would pass null handles.
            _openBarracksWithRegimentTrigger = fsm.SetTriggerParameters<IRegimentPresenter>(Trigger.OpenBarracksWithRegiment);
            _openUnitItemsWithRegimentAndItemSlot = fsm.SetTriggerParameters<IRegimentPresenter, ISlotPresenter, Action<IItemPresenter>>(Trigger.OpenUnitItems);
            _openUnitItemsWithRegimentAndItem = fsm.SetTriggerParameters<IRegimentPresenter, IItemPresenter, Action<IItemPresenter>>(Trigger.OpenUnitItemsAndSelectItem);
            _openForgeUnitsWithRegimentAndItem = fsm.SetTriggerParameters<IRegimentPresenter, IItemPresenter>(Trigger.OpenForgeUnitsWithUnitAndItem);
            _openForgeUnitsWithItem = fsm.SetTriggerParameters<IItemPresenter>(Trigger.OpenForgeUnitsWithItem);
            _openUnitStatsWithRegimentTrigger = fsm.SetTriggerParameters<IRegimentPresenter>(Trigger.OpenUnitStatsInfo);
            _openUnitAbilityWithRegimentAndAbility = fsm.SetTriggerParameters<IRegimentPresenter, IAbilityPresenter>(Trigger.OpenAbilityInformation);
            _openLockedUnitAbilityWithRegimentAndAbility = fsm.SetTriggerParameters<IRegimentPresenter, IAbilityPresenter>(Trigger.OpenLockedAbility);
            _openForgeArmouryWithItem = fsm.SetTriggerParameters<IItemPresenter>(Trigger.OpenForgeArmouryWithItem);
            _openCurrentForging = fsm.SetTriggerParameters<IItemPresenter, Action<IRegimentPresenter, IItemPresenter>>(Trigger.OpenCurrentForging);
            _openDrillSergeantWithUnit = fsm.SetTriggerParameters<IRegimentPresenter>(Trigger.OpenDrillSergeantWithUnit);
            _openDrillSergeantWithUnitAndUpgrade = fsm.SetTriggerParameters<IRegimentPresenter, IUpgradePresenter>(Trigger.OpenDrillSergeantWithUnitAndUpgrade);
            _lockedPortraitWithRegimentTrigger = fsm.SetTriggerParameters<IRegimentPresenter>(Trigger.LockedPortraitSelected);
            _recoveringPortraitSelectedWithRegimentTrigger = fsm.SetTriggerParameters<IRegimentPresenter>(Trigger.RecoveringPortraitSelected);
            _activePortraitSelectedWithRegimentTrigger = fsm.SetTriggerParameters<IRegimentPresenter, Action<IItemPresenter>>(Trigger.ActivePortraitSelected);
            // The payload type registered here decides what Fire accepts: BackToBarracksAfterEquip
            // must send an ItemEquippedEvent, and a different type would be rejected.
            _equipItemTrigger = fsm.SetTriggerParameters<ItemEquippedEvent>(Trigger.BackToBarracksWithRefresh);
            _backToBarracksTrigger = fsm.SetTriggerParameters<AnimationInformation>(Trigger.BackToBarracks);
            _onRecoveryCompletedTrigger = fsm.SetTriggerParameters<UnitRecoveryEvent>(Trigger.RecoveryCompleted);
            _onUnitUnlockedTrigger = fsm.SetTriggerParameters<UnitUnlockedEvent>(Trigger.UnlockUnit);
            
            // World-map and popup triggers; each one pairs with the public method that fires it
            // and with the OnEntryFrom on the state it opens.
            _openMissionBriefingTrigger = fsm.SetTriggerParameters<IMissionPresenter>(Trigger.OpenMissionBriefing);
            _openPointOfInterestTrigger = fsm.SetTriggerParameters<PointOfInterest>(Trigger.OpenPointOfInterest);
            _showLiberationRewards = fsm.SetTriggerParameters<IEnumerable<Reward>>(Trigger.ShowLiberationRewards);
            _showLeaderboardRewards = fsm.SetTriggerParameters<LeaderboardRewardsViewData>(Trigger.ShowLeaderboardRewards);
            _showLeaderboardAnimRewards = fsm.SetTriggerParameters<List<Reward>, string>(Trigger.ShowLeaderboardAnimRewards);
            _showLeaderboardNewSeason = fsm.SetTriggerParameters<string>(Trigger.ShowLeaderboardNewSeason);
            _showLeaderboardBracketChanged = fsm.SetTriggerParameters<string>(Trigger.ShowLeaderboardBracketChanged);
            _showNotificationPopup = fsm.SetTriggerParameters<string>(Trigger.ShowNotificationPopup);
            _showGatchaRewards = fsm.SetTriggerParameters<IShopItemPresenter>(Trigger.ShowGatchaRewards);
            // The plain open triggers carry an AnimationInformation, so Init's permits for
            // OpenForgeUnits, OpenDrillSergeant, OpenBarracks and the others deliver a delay to
            // the destination's entry handler.
            _openForgeUnitsWithDelay = fsm.SetTriggerParameters<AnimationInformation>(Trigger.OpenForgeUnits);
            _openDrillSergeantWithDelay = fsm.SetTriggerParameters<AnimationInformation>(Trigger.OpenDrillSergeant);
            _openBarracksWithDelay = fsm.SetTriggerParameters<AnimationInformation>(Trigger.OpenBarracks);
            _openLeaderboardWithDelay = fsm.SetTriggerParameters<AnimationInformation>(Trigger.OpenLeaderboard);
            _openBattleLogWithDelay = fsm.SetTriggerParameters<AnimationInformation>(Trigger.OpenBattleLog);
            _openInventoryWithDelay = fsm.SetTriggerParameters<AnimationInformation>(Trigger.OpenInventory);
            // OpenHarbourWithAutopen carries a shop item, while Trigger.OpenHarbour stays
            // parameterless and reaches Harbour through its fallback handler.
            _openHarbourTrigger = fsm.SetTriggerParameters<IShopItemPresenter>(Trigger.OpenHarbourWithAutopen);
            _openHarbourPoiTrigger = fsm.SetTriggerParameters<PointOfInterest>(Trigger.OpenHarbourWithPoi);
            _openMerchantPoiTrigger = fsm.SetTriggerParameters<PointOfInterest>(Trigger.OpenMerchant);
            _openExpeditionsPoiTrigger = fsm.SetTriggerParameters<PointOfInterest>(Trigger.OpenExpeditions);
            _openBrigandIslandPoiTrigger = fsm.SetTriggerParameters<PointOfInterest>(Trigger.OpenBrigandIslandWithPoi);
            _showPromotionRewardsTrigger = fsm.SetTriggerParameters<PromotionInformation>(Trigger.ShowPromotionRewards);
            _onNavBarDrillSgtPressedWithDelay = fsm.SetTriggerParameters<AnimationInformation>(Trigger.NavBarDrillSergeantButtonPressed);
            // Both nav-bar triggers carry animation info; NavBarBarracksButtonPressed(0.3f) fires
            // AnimationInformation(0.3, true) into RegimentGridBarracks' entry handler.
            _onNavBarBarracksPressedWithDelay = fsm.SetTriggerParameters<AnimationInformation>(Trigger.NavBarBarracksButtonPressed);
            _dailyLoginRewardsPendingActionExecutedTrigger = fsm.SetTriggerParameters<IDailyLoginRewardPresenter>(Trigger.DailyLoginRewardsPendingActionExecuted);
            
            // OnTransitioned runs after each completed transition, including reentries; triggers
            // that are ignored produce no callback.
            fsm.OnTransitioned(OnTransition);
            // Replaces Stateless' default exception for an unpermitted trigger with
            // OnUnhandledTriggerAction, so a stray trigger sends the UI to the world map and does
            // not throw.
            fsm.OnUnhandledTrigger(OnUnhandledTriggerAction);

            // Init is the root of every configured state, so these permits are reachable from any
            // screen unless a substate configures the same trigger itself. For example,
            // OpenBattleLog fired in Barracks is not configured there or in NavigationRoot, so
            // Init's permit sends the UI to BattleLog.
            fsm.Configure(State.Init)
                .PermitReentry(Trigger.ResetToInit)
                .Permit(Trigger.OpenWorldMap, State.WorldMap)
                .Permit(Trigger.NavBarBarracksButtonPressed, State.RegimentGridBarracks)
                .Permit(Trigger.NavBarDrillSergeantButtonPressed, State.DrillSergeant)
                .Permit(Trigger.OpenBarracksWithRegiment, State.Barracks)
                .Permit(Trigger.OpenDrillSergeant, State.DrillSergeant)
                .Permit(Trigger.OpenForgeUnits, State.ForgeUnits)
                .Permit(Trigger.OpenBarracks, State.Barracks)
                .Permit(Trigger.OpenNavigationRoot, State.NavigationRoot)
                .Permit(Trigger.OpenLeaderboard, State.Leaderboard)
                .Permit(Trigger.OpenBattleLog, State.BattleLog)
                .Permit(Trigger.OpenInventory, State.Inventory)
                .Permit(Trigger.OpenBrigandIslandWithPoi, State.BrigandIsland)
                .Permit(Trigger.DailyLoginRewardsButtonPressed, State.DailyLoginRewards)
                ;

            // NavigationRoot permits no triggers of its own; it groups the screen states under
            // Init and has its own exit and fallback entry handlers.
            fsm.Configure(State.NavigationRoot)
                .SubstateOf(State.Init)
                .OnExit(t => OnStateExit(State.NavigationRoot, t))
                .OnFallbackEntry(transition => OnStateEntry(State.NavigationRoot));
            
            // OpenWorldMap is ignored here, so firing it while already on the map does nothing.
            // Because substates inherit that Ignore, each WorldMap substate below permits
            // OpenWorldMap explicitly so that it still returns to the map.
            fsm.Configure(State.WorldMap)
                .SubstateOf(State.NavigationRoot)
                .Permit(Trigger.OpenMissionBriefing, State.MissionBriefing)
                .Permit(Trigger.OpenPointOfInterest, State.PointOfInterest)
                .Permit(Trigger.ShowLiberationRewards, State.LiberationRewards)
                .Permit(Trigger.ShowLeaderboardRewards, State.LeaderboardRewards)
                .Permit(Trigger.ShowLeaderboardAnimRewards, State.LeaderboardAnimRewards)
                .Permit(Trigger.ShowLeaderboardNewSeason, State.LeaderboardNewSeason)
                .Permit(Trigger.ShowLeaderboardBracketChanged, State.LeaderboardBracketChanged)
                .Permit(Trigger.ShowNotificationPopup, State.NotificationPopup)
                .Permit(Trigger.ShowGatchaRewards, State.GatchaRewards)
                .Permit(Trigger.OpenDrillSergeantWithUnitAndUpgrade, State.DrillSergeant)
                .Permit(Trigger.OpenDrillSergeantWithUnit, State.DrillSergeant)
                .Permit(Trigger.OpenForgeUnitsWithUnitAndItem, State.ForgeUnits)
                .Permit(Trigger.OpenForgeUnitsWithItem, State.ForgeUnits)
                .Ignore(Trigger.OpenWorldMap)
                .Permit(Trigger.OpenHarbour, State.Harbour)
                .Permit(Trigger.OpenMerchant, State.Merchant)
                .Permit(Trigger.OpenExpeditions, State.Expeditions)
                .Permit(Trigger.OpenHarbourWithAutopen, State.Harbour)
                .Permit(Trigger.OpenHarbourWithPoi, State.Harbour)
                .Permit(Trigger.OpenBrigandIslandWithPoi, State.BrigandIsland)
                .Permit(Trigger.DailyLoginRewardsPendingActionExecuted, State.DailyLoginRewards)
                .OnExit(t => OnStateExit(State.WorldMap, t))
                .OnFallbackEntry(transition => OnStateEntry(State.WorldMap));

            // Firing OpenLeaderboard while the leaderboard is open goes back to WorldMap, so the
            // same button toggles the screen. BattleLog and Inventory follow the same pattern.
            fsm.Configure(State.Leaderboard)
                .SubstateOf(State.NavigationRoot)
                .Permit(Trigger.CloseState, State.WorldMap)
                .Permit(Trigger.OpenLeaderboard, State.WorldMap)
                .Permit(Trigger.OpenWorldMap, State.WorldMap)
                .OnExit(t => OnStateExit(State.Leaderboard, t))
                .OnEntryFrom(_openLeaderboardWithDelay, delay => OnStateEntry(State.Leaderboard, delay))
                .OnFallbackEntry(transition => OnStateEntry(State.Leaderboard));

            // BattleLog hangs under WorldMap, not NavigationRoot like Leaderboard and Inventory,
            // so it inherits WorldMap's permits, such as OpenMissionBriefing.
            fsm.Configure(State.BattleLog)
                .SubstateOf(State.WorldMap)
                .Permit(Trigger.CloseState, State.WorldMap)
                .Permit(Trigger.OpenBattleLog, State.WorldMap)
                .Permit(Trigger.OpenWorldMap, State.WorldMap)
                .OnExit(t => OnStateExit(State.BattleLog, t))
                .OnEntryFrom(_openBattleLogWithDelay, delay => OnStateEntry(State.BattleLog, delay))
                .OnFallbackEntry(transition => OnStateEntry(State.BattleLog));
            
            fsm.Configure(State.Inventory)
                .SubstateOf(State.NavigationRoot)
                .Permit(Trigger.CloseState, State.WorldMap)
                .Permit(Trigger.OpenInventory, State.WorldMap)
                .Permit(Trigger.OpenWorldMap, State.WorldMap)
                .OnExit(t => OnStateExit(State.Inventory, t))
                .OnEntryFrom(_openInventoryWithDelay, delay => OnStateEntry(State.Inventory, delay))
                .OnFallbackEntry(transition => OnStateEntry(State.Inventory));

            // Harbour has three payload entries (autopen shop item, gatcha shop item and point of
            // interest) plus a fallback for the parameterless OpenHarbour trigger.
            fsm.Configure(State.Harbour)
                .SubstateOf(State.WorldMap)
                .Permit(Trigger.OpenWorldMap, State.WorldMap)
                .Permit(Trigger.CloseState, State.WorldMap)
                .OnExit(t => OnStateExit(State.Harbour, t))
                .OnEntryFrom(_openHarbourTrigger, autoOpen => OnStateEntry(State.Harbour, autoOpen))
                .OnEntryFrom(_showGatchaRewards, shopItem => OnStateEntry(State.Harbour, shopItem))
                .OnEntryFrom(_openHarbourPoiTrigger, poi => OnStateEntry(State.Harbour, poi))
                .OnFallbackEntry(transition => OnStateEntry(State.Harbour));

            fsm.Configure(State.Merchant)
                .SubstateOf(State.WorldMap)
                .Permit(Trigger.OpenWorldMap, State.WorldMap)
                .Permit(Trigger.CloseState, State.WorldMap)
                .OnExit(t => OnStateExit(State.Merchant, t))
                .OnEntryFrom(_openMerchantPoiTrigger, poi => OnStateEntry(State.Merchant, poi))
                .OnFallbackEntry(transition => OnStateEntry(State.Merchant));

            fsm.Configure(State.Expeditions)
                .SubstateOf(State.WorldMap)
                .Permit(Trigger.OpenWorldMap, State.WorldMap)
                .Permit(Trigger.CloseState, State.WorldMap)
                .OnExit(t => OnStateExit(State.Expeditions, t))
                .OnEntryFrom(_openExpeditionsPoiTrigger, poi => OnStateEntry(State.Expeditions, poi))
                .OnFallbackEntry(transition => OnStateEntry(State.Expeditions));

            // BrigandIsland is the parent of three sub-screens reached through
            // OpenBrigandIslandState. Because they are its substates, they inherit these three
            // permits, so the sub-screens can be switched without passing back through
            // BrigandIsland.
            fsm.Configure(State.BrigandIsland)
                .SubstateOf(State.WorldMap)
                .Permit(Trigger.OpenWorldMap, State.WorldMap)
                .Permit(Trigger.CloseState, State.WorldMap)
                .Permit(Trigger.OpenBrigandIslandOpen, State.BrigandIslandOpen)
                .Permit(Trigger.OpenBrigandIslandAssault, State.BrigandIslandAssault)
                .Permit(Trigger.OpenBrigandIslandClosed, State.BrigandIslandClosed)
                .OnExit(t => OnStateExit(State.BrigandIsland, t))
                .OnEntryFrom(_openBrigandIslandPoiTrigger, poi => OnStateEntry(State.BrigandIsland, poi))
                .OnFallbackEntry(transition => OnStateEntry(State.BrigandIsland));

            // Like its two siblings, this state has only a fallback entry handler and carries no
            // payload; the point of interest was already handed to BrigandIsland when the parent
            // state was entered.
            fsm.Configure(State.BrigandIslandOpen)
                .SubstateOf(State.BrigandIsland)
                .Permit(Trigger.OpenWorldMap, State.WorldMap)
                .Permit(Trigger.CloseState, State.WorldMap)
                .OnExit(t => OnStateExit(State.BrigandIslandOpen, t))
                .OnFallbackEntry(transition => OnStateEntry(State.BrigandIslandOpen));

            fsm.Configure(State.BrigandIslandAssault)
                .SubstateOf(State.BrigandIsland)
                .Permit(Trigger.OpenWorldMap, State.WorldMap)
                .Permit(Trigger.CloseState, State.WorldMap)
                .OnExit(t => OnStateExit(State.BrigandIslandAssault, t))
                .OnFallbackEntry(transition => OnStateEntry(State.BrigandIslandAssault));

            fsm.Configure(State.BrigandIslandClosed)
                .SubstateOf(State.BrigandIsland)
                .Permit(Trigger.OpenWorldMap, State.WorldMap)
                .Permit(Trigger.CloseState, State.WorldMap)
                .OnExit(t => OnStateExit(State.BrigandIslandClosed, t))
                .OnFallbackEntry(transition => OnStateEntry(State.BrigandIslandClosed));

            // The mission briefing can be reached from WorldMap and from PointOfInterest; both
            // paths fire the same typed trigger, so this entry handler gets the mission either
            // way.
            fsm.Configure(State.MissionBriefing)
                .SubstateOf(State.WorldMap)
                .Permit(Trigger.OpenWorldMap, State.WorldMap)
                .Permit(Trigger.CloseState, State.WorldMap)
                .OnEntryFrom(_openMissionBriefingTrigger, (IMissionPresenter mission, StateMachine<State, Trigger>.Transition transition) => OnStateEntry(State.MissionBriefing, mission))
                .OnFallbackEntry(transition => OnStateEntry(State.MissionBriefing))
                .OnExit(t => OnStateExit(State.MissionBriefing, t));

            // A point of interest can lead straight into a mission briefing. CloseState from
            // either screen returns to WorldMap rather than to the previous screen.
            fsm.Configure(State.PointOfInterest)
                .SubstateOf(State.WorldMap)
                .Permit(Trigger.OpenWorldMap, State.WorldMap)
                .Permit(Trigger.OpenMissionBriefing, State.MissionBriefing)
                .Permit(Trigger.CloseState, State.WorldMap)
                .OnEntryFrom(_openPointOfInterestTrigger, (PointOfInterest mission, StateMachine<State, Trigger>.Transition transition) => OnStateEntry(State.PointOfInterest, mission))
                .OnFallbackEntry(transition => OnStateEntry(State.PointOfInterest))
                .OnExit(t => OnStateExit(State.PointOfInterest, t));

            // The reward and popup states from here to LeaderboardBracketChanged have no fallback
            // entry handler. Only their own typed trigger leads to them, permitted from WorldMap
            // or any of its substates, so entry always carries a payload.
            fsm.Configure(State.LiberationRewards)
                .SubstateOf(State.WorldMap)
                .Permit(Trigger.OpenWorldMap, State.WorldMap)
                .Permit(Trigger.CloseState, State.WorldMap)
                .OnEntryFrom(_showLiberationRewards, (IEnumerable<Reward> rewards, StateMachine<State, Trigger>.Transition transition) => OnStateEntry(State.LiberationRewards, rewards))
                .OnExit(t => OnStateExit(State.LiberationRewards, t));

            fsm.Configure(State.LeaderboardRewards)
                .SubstateOf(State.WorldMap)
                .Permit(Trigger.OpenWorldMap, State.WorldMap)
                .Permit(Trigger.CloseState, State.WorldMap)
                .OnEntryFrom(_showLeaderboardRewards, (LeaderboardRewardsViewData rewards, StateMachine<State, Trigger>.Transition transition) => OnStateEntry(State.LeaderboardRewards, rewards))
                .OnExit(t => OnStateExit(State.LeaderboardRewards, t));

            // The only entry with two payload values besides the transition: the reward list and
            // the rank string are forwarded together.
            fsm.Configure(State.LeaderboardAnimRewards)
                .SubstateOf(State.WorldMap)
                .Permit(Trigger.OpenWorldMap, State.WorldMap)
                .Permit(Trigger.CloseState, State.WorldMap)
                .OnEntryFrom(_showLeaderboardAnimRewards, (List<Reward> rewards, string leaderboardRank, StateMachine<State, Trigger>.Transition transition) => OnStateEntry(State.LeaderboardAnimRewards, rewards, leaderboardRank))
                .OnExit(t => OnStateExit(State.LeaderboardAnimRewards, t));

            fsm.Configure(State.NotificationPopup)
                .SubstateOf(State.WorldMap)
                .Permit(Trigger.OpenWorldMap, State.WorldMap)
                .Permit(Trigger.CloseState, State.WorldMap)
                .OnEntryFrom(_showNotificationPopup, (string message, StateMachine<State, Trigger>.Transition transition) => OnStateEntry(State.NotificationPopup, message))
                .OnExit(t => OnStateExit(State.NotificationPopup, t));
            
            fsm.Configure(State.LeaderboardNewSeason)
                .SubstateOf(State.WorldMap)
                .Permit(Trigger.OpenWorldMap, State.WorldMap)
                .Permit(Trigger.CloseState, State.WorldMap)
                .OnEntryFrom(_showLeaderboardNewSeason, (string rewards, StateMachine<State, Trigger>.Transition transition) => OnStateEntry(State.LeaderboardNewSeason, rewards))
                .OnExit(t => OnStateExit(State.LeaderboardNewSeason, t));
            
            fsm.Configure(State.LeaderboardBracketChanged)
                .SubstateOf(State.WorldMap)
                .Permit(Trigger.OpenWorldMap, State.WorldMap)
                .Permit(Trigger.CloseState, State.WorldMap)
                .OnEntryFrom(_showLeaderboardBracketChanged, (string bracket, StateMachine<State, Trigger>.Transition transition) => OnStateEntry(State.LeaderboardBracketChanged, bracket))
                .OnExit(t => OnStateExit(State.LeaderboardBracketChanged, t));

            // GatchaRewards sits under Harbour, so CloseState returns to Harbour instead of the
            // map, and OpenHarbour triggers lead back to Harbour as well.
            fsm.Configure(State.GatchaRewards)
                .SubstateOf(State.Harbour)
                .Permit(Trigger.OpenWorldMap, State.WorldMap)
                .Permit(Trigger.OpenHarbour, State.Harbour)
                .Permit(Trigger.OpenHarbourWithAutopen, State.Harbour)
                .Permit(Trigger.CloseState, State.Harbour)
                .OnEntryFrom(_showGatchaRewards, (IShopItemPresenter cost, StateMachine<State, Trigger>.Transition transition) => OnStateEntry(State.GatchaRewards, cost))
                .OnExit(t => OnStateExit(State.GatchaRewards, t))
                .PermitDynamic(_showGatchaRewards, shopItem =>
                    _screenServices.ViewPresenter.CanAfford(shopItem.Cost, false) 
                        ? State.GatchaRewards 
                        : State.Harbour
                );

            // Unit-picker grid opened from the nav bar. Choosing an active portrait or unlocking a
            // unit goes on to Barracks, and pressing the same nav button again returns to
            // WorldMap.
            fsm.Configure(State.RegimentGridBarracks)
                .SubstateOf(State.NavigationRoot)
                .Permit(Trigger.CloseState, State.WorldMap)
                .Permit(Trigger.ActivePortraitSelected, State.Barracks)
                .Permit(Trigger.UnlockUnit, State.Barracks)
                .Permit(Trigger.NavBarBarracksButtonPressed, State.WorldMap)
                .OnEntryFrom(_onNavBarBarracksPressedWithDelay, animInfo => OnStateEntry(State.RegimentGridBarracks, animInfo))
                .OnFallbackEntry(transition => OnStateEntry(State.RegimentGridBarracks))
                .OnExit(t => OnStateExit(State.RegimentGridBarracks, t));

            // This grid routes ActivePortraitSelected to DrillSergeant, unlike the barracks grid,
            // and pressing its nav button again re-enters it with fresh animation info instead of
            // closing it.
            fsm.Configure(State.RegimentGridDrillSergeant)
                .SubstateOf(State.NavigationRoot)
                .Permit(Trigger.CloseState, State.WorldMap)
                .Permit(Trigger.ActivePortraitSelected, State.DrillSergeant)
                .Permit(Trigger.UnlockUnit, State.Barracks)
                .PermitReentry(Trigger.NavBarDrillSergeantButtonPressed)
                .OnEntryFrom(_onNavBarDrillSgtPressedWithDelay, animInfo => OnStateEntry(State.RegimentGridDrillSergeant, animInfo))
                .OnFallbackEntry(transition => OnStateEntry(State.RegimentGridDrillSergeant))
                .OnExit(t => OnStateExit(State.RegimentGridDrillSergeant, t));
            
            // Entered from the nav bar button through Init's permit, or from WorldMap when a
            // pending daily-login action runs; the second path carries the reward presenter.
            fsm.Configure(State.DailyLoginRewards)
                .SubstateOf(State.NavigationRoot)
                .Permit(Trigger.CloseState, State.WorldMap)
                .Permit(Trigger.DailyLoginRewardsButtonPressed, State.WorldMap)
                .OnEntryFrom(_dailyLoginRewardsPendingActionExecutedTrigger, reward => OnStateEntry(State.DailyLoginRewards, reward))
                .OnFallbackEntry(transition => OnStateEntry(State.DailyLoginRewards))
                .OnExit(t => OnStateExit(State.DailyLoginRewards, t));

            // Barracks is the parent of the unit sub-panels below. CloseState goes back to the
            // regiment grid, not the map, and selecting the same portrait is ignored here, while
            // several sub-panels turn that trigger into a return to Barracks.
            fsm.Configure(State.Barracks)
                .SubstateOf(State.NavigationRoot)
                .Permit(Trigger.OpenWorldMap, State.WorldMap)
                .Permit(Trigger.NavBarBarracksButtonPressed, State.RegimentGridBarracks)
                .Permit(Trigger.CloseState, State.RegimentGridBarracks)
                .Permit(Trigger.OpenUnitStatsInfo, State.UnitStatsInfo)
                .Permit(Trigger.OpenUnitItems, State.UnitItems)
                .Permit(Trigger.OpenUnitItemsAndSelectItem, State.UnitItems)
                .Permit(Trigger.OpenAbilityInformation, State.AbilityInformation)
                .Permit(Trigger.OpenLockedAbility, State.UnitLockedAbility) 
                .Permit(Trigger.RecoveringPortraitSelected, State.UnitRecovery)
                .Permit(Trigger.ShowPromotionRewards, State.PromotionRewards)
                .Ignore(Trigger.SamePortraitSelected)  
                .PermitReentry(Trigger.ActivePortraitSelected)
                .PermitReentry(Trigger.LockedPortraitSelected)  
                .OnEntryFrom(_onRecoveryCompletedTrigger, (UnitRecoveryEvent recoveryInfo, StateMachine<State, Trigger>.Transition transition) => OnStateEntry(State.Barracks, recoveryInfo))
                .OnEntryFrom(_openBarracksWithDelay, delay => OnStateEntry(State.Barracks, delay))
                .OnEntryFrom(_openBarracksWithRegimentTrigger, (regiment, transition) =>  OnStateEntry(State.Barracks, regiment))
                .OnEntryFrom(_activePortraitSelectedWithRegimentTrigger, (regiment, transition) => OnStateEntry(State.Barracks, regiment))
                .OnEntryFrom(_lockedPortraitWithRegimentTrigger, (regiment, transition) => OnStateEntry(State.Barracks, regiment))
                .OnEntryFrom(_recoveringPortraitSelectedWithRegimentTrigger, (regiment, transition) => OnStateEntry(State.Barracks, regiment))
                .OnEntryFrom<ItemEquippedEvent>(_equipItemTrigger, itemEquippedTransition => OnStateEntry(State.Barracks, itemEquippedTransition))
                .OnEntryFrom(_backToBarracksTrigger, animate => OnStateEntry(State.Barracks, animate))
                .OnEntryFrom(_onUnitUnlockedTrigger, (UnitUnlockedEvent unlockInfo, StateMachine<State, Trigger>.Transition transition) => OnStateEntry(State.Barracks, unlockInfo))
                .OnFallbackEntry(transition => OnStateEntry(State.Barracks))
                .OnExit(t => OnStateExit(State.Barracks, t));

            // Portrait selections re-enter this panel, so the stats view stays open and is
            // refreshed for the newly chosen regiment. The substate's own reentry permit takes
            // precedence over Barracks' permit for the same trigger.
            fsm.Configure(State.UnitStatsInfo)
                .SubstateOf(State.Barracks)
                .Permit(Trigger.BackToBarracks, State.Barracks)
                .Permit(Trigger.CloseState, State.Barracks)
                .Permit(Trigger.SamePortraitSelected, State.Barracks)
                .Permit(Trigger.OpenDrillSergeantWithUnit, State.DrillSergeant)
                .Permit(Trigger.OpenDrillSergeantWithUnitAndUpgrade, State.DrillSergeant)
                .PermitReentry(Trigger.LockedPortraitSelected)  
                .PermitReentry(Trigger.RecoveringPortraitSelected)  
                .PermitReentry(Trigger.ActivePortraitSelected)  
                .OnEntryFrom(_activePortraitSelectedWithRegimentTrigger, (regiment, onItemSelected) => OnStateEntry(State.UnitStatsInfo, regiment))
                .OnEntryFrom(_recoveringPortraitSelectedWithRegimentTrigger, (regiment, transition) => OnStateEntry(State.UnitStatsInfo, regiment))
                .OnEntryFrom(_lockedPortraitWithRegimentTrigger, (regiment, transition) => OnStateEntry(State.UnitStatsInfo, regiment))
                .OnEntryFrom(_openUnitStatsWithRegimentTrigger, (regiment, transition) => OnStateEntry(State.UnitStatsInfo, regiment))
                .OnExit(t => OnStateExit(State.UnitStatsInfo, t))
                .OnFallbackEntry(transition => OnStateEntry(State.UnitStatsInfo));

            // UnlockUnit leaves this panel for Barracks, whose UnitUnlockedEvent entry handler
            // takes the unlocked regiment, while CloseState leaves for WorldMap.
            fsm.Configure(State.UnitLocked)
                .SubstateOf(State.Barracks)
                .Permit(Trigger.UnlockUnit, State.Barracks)
                .Permit(Trigger.CloseState, State.WorldMap)
                .Ignore(Trigger.SamePortraitSelected)
                .OnEntryFrom(_lockedPortraitWithRegimentTrigger, (regiment, transition) => OnStateEntry(State.UnitLocked, regiment))
                .OnExit(t => OnStateExit(State.UnitLocked, t))
                .OnFallbackEntry(transition => OnStateEntry(State.UnitLocked));

            // Stays open until OnRecoveryCompleted fires RecoveryCompleted, which returns to
            // Barracks with a UnitRecoveryEvent; CloseState here goes to WorldMap rather than
            // Barracks.
            fsm.Configure(State.UnitRecovery)
                .SubstateOf(State.Barracks)
                .Permit(Trigger.RecoveryCompleted, State.Barracks)
                .Permit(Trigger.SamePortraitSelected, State.Barracks)
                .Permit(Trigger.CloseState, State.WorldMap)
                .OnEntryFrom(_recoveringPortraitSelectedWithRegimentTrigger, (regiment, transition) => OnStateEntry(State.UnitRecovery, regiment))
                .OnExit(t => OnStateExit(State.UnitRecovery, t))
                .OnFallbackEntry(transition => OnStateEntry(State.UnitRecovery));

            // Item list for one regiment. Leaving through BackToBarracksWithRefresh carries the
            // equip event to Barracks, and forge triggers jump to the forge screens with the item
            // still in hand.
            fsm.Configure(State.UnitItems)
                .SubstateOf(State.Barracks)
                .Permit(Trigger.BackToBarracks, State.Barracks)
                .Permit(Trigger.BackToBarracksWithRefresh, State.Barracks)
                .Permit(Trigger.OpenForgeUnitsWithUnitAndItem, State.ForgeUnits)
                .Permit(Trigger.OpenForgeUnitsWithItem, State.ForgeUnits)
                .Permit(Trigger.OpenForgeArmouryWithItem, State.ForgeArmoury)
                .Permit(Trigger.SamePortraitSelected, State.Barracks)
                .Permit(Trigger.CloseState, State.Barracks)
                .PermitReentry(Trigger.OpenUnitItems)
                .PermitReentry(Trigger.ActivePortraitSelected)
                .OnEntryFrom(_openUnitItemsWithRegimentAndItemSlot, (regiment, itemSlot, transition) => OnStateEntry(State.UnitItems, regiment, itemSlot, transition))
                .OnEntryFrom(_activePortraitSelectedWithRegimentTrigger, (regiment, onItemSelected) => OnStateEntry(State.UnitItems, regiment, onItemSelected))
                .OnEntryFrom(_openUnitItemsWithRegimentAndItem, (regiment, item, onItemSelected) => OnStateEntry(State.UnitItems, regiment, item, onItemSelected))
                .OnFallbackEntry(transition => OnStateEntry(State.UnitItems))
                .OnExit(t => OnStateExit(State.UnitItems, t));
                

            // Ability panel that can jump straight to the drill sergeant for the same unit, with
            // or without a chosen upgrade.
            fsm.Configure(State.AbilityInformation)
                .SubstateOf(State.Barracks)
                .Permit(Trigger.SamePortraitSelected, State.Barracks)
                .Permit(Trigger.OpenDrillSergeantWithUnit, State.DrillSergeant)
                .Permit(Trigger.OpenDrillSergeantWithUnitAndUpgrade, State.DrillSergeant)
                .Permit(Trigger.BackToBarracks, State.Barracks)
                .Permit(Trigger.CloseState, State.Barracks)
                .OnEntryFrom(_openUnitAbilityWithRegimentAndAbility, (regiment, ability, transition) => OnStateEntry(State.AbilityInformation, regiment, ability))
                .OnFallbackEntry(transition => OnStateEntry(State.AbilityInformation))
                .OnExit(t => OnStateExit(State.AbilityInformation, t));

            // Locked-ability panel; every exit trigger configured here leads back to Barracks.
            fsm.Configure(State.UnitLockedAbility)
                .SubstateOf(State.Barracks)
                .Permit(Trigger.BackToBarracks, State.Barracks)
                .Permit(Trigger.CloseState, State.Barracks)
                .Permit(Trigger.SamePortraitSelected, State.Barracks)
                .OnEntryFrom(_openLockedUnitAbilityWithRegimentAndAbility, (regiment, ability, transition) => OnStateEntry(State.UnitLockedAbility, regiment, ability))
                .OnExit(t => OnStateExit(State.UnitLockedAbility, t))
                .OnFallbackEntry(transition => OnStateEntry(State.UnitLockedAbility));
                

            // Only ShowPromotionRewards from Barracks or one of its sub-panels leads here. With no
            // fallback handler, the entry always carries the PromotionInformation.
            fsm.Configure(State.PromotionRewards)
                .SubstateOf(State.Barracks)
                .Permit(Trigger.CloseState, State.Barracks)
                .OnEntryFrom(_showPromotionRewardsTrigger, (PromotionInformation promotionInformation) => OnStateEntry(State.PromotionRewards, promotionInformation))
                .OnExit(t => OnStateExit(State.PromotionRewards, t));

            // Reached from Init's permits, from a grid portrait selection, or from stats and
            // ability panels. Pressing the nav button again or closing returns to WorldMap.
            fsm.Configure(State.DrillSergeant)
                .SubstateOf(State.NavigationRoot)
                .Permit(Trigger.OpenForgeArmoury, State.ForgeArmoury)
                .Permit(Trigger.CloseState, State.WorldMap)
                .Permit(Trigger.NavBarDrillSergeantButtonPressed, State.WorldMap)
                .OnEntryFrom(_activePortraitSelectedWithRegimentTrigger, (regiment, transition) => OnStateEntry(State.DrillSergeant, regiment))
                .OnEntryFrom(_openDrillSergeantWithDelay, delay => OnStateEntry(State.DrillSergeant, delay))
                .OnEntryFrom(_onNavBarDrillSgtPressedWithDelay, animInfo => OnStateEntry(State.DrillSergeant, animInfo))
                .OnEntryFrom(_openDrillSergeantWithUnitAndUpgrade, (regiment, card, transition) => OnStateEntry(State.DrillSergeant, regiment, card))
                .OnExit(t => OnStateExit(State.DrillSergeant, t))
                .OnFallbackEntry(transition => OnStateEntry(State.DrillSergeant));

            // Firing OpenForgeUnits while already here returns to WorldMap, while the
            // item-carrying forge triggers are ignored so an open forge is not reset. BackToForge
            // re-enters through its parameterless entry handler.
            fsm.Configure(State.ForgeUnits)
                .SubstateOf(State.NavigationRoot)
                .Permit(Trigger.OpenForgeArmoury, State.ForgeArmoury)
                .Permit(Trigger.OpenCurrentForging, State.CurrentForging)
                .Permit(Trigger.CloseState, State.WorldMap)
                .Permit(Trigger.OpenForgeUnits, State.WorldMap)
                .PermitReentry(Trigger.BackToForge)
                .Ignore(Trigger.OpenForgeUnitsWithItem)
                .Ignore(Trigger.OpenForgeUnitsWithUnitAndItem)
                .OnEntryFrom(_openForgeUnitsWithDelay, delay => OnStateEntry(State.ForgeUnits, delay))
                .OnEntryFrom(Trigger.BackToForge, () => OnStateEntry(State.ForgeUnits))
                .OnEntryFrom(_openForgeUnitsWithItem, (item, transition) => OnStateEntry(State.ForgeUnits, item))
                .OnEntryFrom(_openForgeUnitsWithRegimentAndItem, (regiment, item, transition) => OnStateEntry(State.ForgeUnits, regiment, item))
                .OnExit(t => OnStateExit(State.ForgeUnits, t))
                .OnFallbackEntry(transition => OnStateEntry(State.ForgeUnits));

            // CurrentForging hands its item and a tap callback to the view; BackToForge returns to
            // the parent ForgeUnits and CloseState skips past it to WorldMap.
            fsm.Configure(State.CurrentForging)
                .SubstateOf(State.ForgeUnits)
                .Permit(Trigger.BackToForge, State.ForgeUnits)
                .Permit(Trigger.CloseState, State.WorldMap)
                .OnFallbackEntry(transition => OnStateEntry(State.CurrentForging))
                .OnEntryFrom(_openCurrentForging, (item, onItemTapped) => OnStateEntry(State.CurrentForging, item, onItemTapped))
                .OnExit(t => OnStateExit(State.CurrentForging, t));

            // Armoury is left for ForgeUnits with OpenForgeUnits, whose AnimationInformation
            // payload is delivered to ForgeUnits' entry handler, or for WorldMap with CloseState.
            fsm.Configure(State.ForgeArmoury)
                .SubstateOf(State.NavigationRoot)
                .Permit(Trigger.OpenForgeUnits, State.ForgeUnits)
                .Permit(Trigger.CloseState, State.WorldMap)
                .OnEntryFrom(_openForgeArmouryWithItem, (item, transition) => OnStateEntry(State.ForgeArmoury, item))
                .OnExit(t => OnStateExit(State.ForgeArmoury, t));
        }

        /// <summary>
        /// Called by Stateless when no state in the current chain permits or ignores the trigger.
        /// Example: CloseState fired on WorldMap is not configured in WorldMap, NavigationRoot or
        /// Init, so it arrives here, and the OpenWorldMap that follows is ignored, leaving the map
        /// on screen.
        /// </summary>
        void OnUnhandledTriggerAction(State state, Trigger trigger)
        {
            DebugLog.SilentWarning("No valid leaving transitions are permitted from state '{1}' for trigger '{0}'. Consider ignoring the trigger.", trigger, state);
            // Every state configured in Start handles OpenWorldMap, either through its own permit,
            // through Init's permit, or through WorldMap's Ignore, so this fallback does not
            // itself end up back in this handler.
            OpenWorldMap();
        }

        /// <summary>
        /// Forwards every completed transition unchanged, so the view sees source, destination,
        /// trigger and reentry flag before relying on entry or exit handlers.
        /// </summary>
        public void OnTransition(StateMachine<State, Trigger>.Transition transition)
        {
            _viewDelegate.OnTransition(transition);
        }

        /// <summary>
        /// From any substate this leaves for Init through Init's reentry permit; from Init itself
        /// it is a true reentry.
        /// </summary>
        public void ResetToInit()
        {
            fsm.Fire(Trigger.ResetToInit);
        }

        /// <summary>
        /// The view decides with the current state whether closing is allowed; when it returns
        /// false nothing is fired and the machine stays put.
        /// </summary>
        public void CloseRequest()
        {
            if(_viewDelegate.CloseRequest(CurrentState))
            CloseState();
        }

        /// <summary>
        /// The CloseState target depends on the state: sub-panels of Barracks and GatchaRewards go
        /// to their parent, and most other screens go to WorldMap.
        /// </summary>
        public void CloseState()
        {
            fsm.Fire(Trigger.CloseState);
        }

        public void OpenNavigationRoot()
        {
            fsm.Fire(Trigger.OpenNavigationRoot);
        }

        public void OpenWorldMap()
        {
            fsm.Fire(Trigger.OpenWorldMap);
        }

        /// <summary>
        /// Parameterless: Harbour's fallback entry handler runs, with no shop item or point of
        /// interest to preselect.
        /// </summary>
        public void OpenHarbour()
        {
            fsm.Fire(Trigger.OpenHarbour);
        }

        /// <summary>
        /// The point of interest is delivered to Merchant's entry handler; only WorldMap and its
        /// substates permit OpenMerchant.
        /// </summary>
        public void OpenMerchant(PointOfInterest poi)
        {
            fsm.Fire(_openMerchantPoiTrigger, poi);
        }

        public void OpenExpeditions(PointOfInterest poi)
        {
            fsm.Fire(_openExpeditionsPoiTrigger, poi);
        }

        public void OpenHarbour(IShopItemPresenter autoOpen)
        {
            fsm.Fire(_openHarbourTrigger, autoOpen);
        }

        public void OpenHarbour(PointOfInterest poi)
        {
            fsm.Fire(_openHarbourPoiTrigger, poi);
        }

        public void OpenBrigandIsland(PointOfInterest poi)
        {
            fsm.Fire(_openBrigandIslandPoiTrigger, poi);
        }

        /// <summary>
        /// Maps the requested sub-screen to its trigger; only BrigandIsland and its three substates
        /// permit these triggers, so from anywhere else the unhandled-trigger handler takes over.
        /// </summary>
        public void OpenBrigandIslandState(State nextState)
        {
            switch (nextState)
            {
                case State.BrigandIslandOpen:
                    fsm.Fire(Trigger.OpenBrigandIslandOpen);
                    break;
                case State.BrigandIslandAssault:
                    fsm.Fire(Trigger.OpenBrigandIslandAssault);
                    break;
                case State.BrigandIslandClosed:
                    fsm.Fire(Trigger.OpenBrigandIslandClosed);
                    break;
                // Any other state only logs an error and fires nothing, leaving the current screen
                // as it is.
                default:
                    DebugLog.Error("OpenBrigandIslandState({0}) is not defined inside of _brigandIslandEntries", nextState);
                    break;
            }
        }

        /// <summary>
        /// Always marks the animation flag true; from Init or most screens this opens
        /// RegimentGridBarracks, from that grid it returns to WorldMap, and from Barracks it goes
        /// back to the grid.
        /// </summary>
        public void NavBarBarracksButtonPressed(float animationDelay)
        {
            fsm.Fire(_onNavBarBarracksPressedWithDelay, new AnimationInformation(animationDelay, true));
        }

        public void NavBarDrillSergeantButtonPressed(float animationDelay)
        {
            fsm.Fire(_onNavBarDrillSgtPressedWithDelay, new AnimationInformation(animationDelay, true));
        }

        /// <summary>
        /// Toggle: outside DailyLoginRewards Init's permit opens it, and inside it the same trigger
        /// returns to WorldMap.
        /// </summary>
        public void NavBarDailyLoginRewardsButtonPressed()
        {
            fsm.Fire(Trigger.DailyLoginRewardsButtonPressed);
        }

        /// <summary>
        /// Only WorldMap and its substates permit this trigger, and the reward presenter reaches
        /// DailyLoginRewards' entry handler.
        /// </summary>
        public void DailyLoginRewardsPendingActionExecuted(IDailyLoginRewardPresenter reward)
        {
            fsm.Fire(_dailyLoginRewardsPendingActionExecutedTrigger, reward);
        }

        public void ShowLiberationRewards(IEnumerable<Reward> rewards)
        {
            fsm.Fire(_showLiberationRewards, rewards);
        }

        public void ShowLeaderboardRewards(LeaderboardRewardsViewData rewards)
        {
            fsm.Fire(_showLeaderboardRewards, rewards);
        }

        public void ShowLeaderboardAnimRewards(List<Reward> rewards, string leaderboardRank)
        {
            fsm.Fire(_showLeaderboardAnimRewards, rewards, leaderboardRank);
        }

        public void ShowNotificationPopup(string message)
        {
            fsm.Fire(_showNotificationPopup, message);
        }

        public void ShowLeaderboardNewSeason(string season)
        {
            fsm.Fire(_showLeaderboardNewSeason, season);
        }

        public void ShowLeaderboardBracketChanged(string bracket)
        {
            fsm.Fire(_showLeaderboardBracketChanged, bracket);
        }

        /// <summary>
        /// From WorldMap, or from Harbour through its WorldMap superstate, this opens GatchaRewards
        /// directly; from GatchaRewards itself the affordability check picks GatchaRewards or
        /// Harbour.
        /// </summary>
        public void ShowGatchaRewards(IShopItemPresenter oneMore)
        {
            fsm.Fire(_showGatchaRewards, oneMore);
        }

        /// <summary>
        /// Fires with animation flag true; pressing it again while in Inventory returns to WorldMap
        /// instead of reopening.
        /// </summary>
        public void OpenInventory(float animationDelay)
        {
            fsm.Fire(_openInventoryWithDelay, new AnimationInformation(animationDelay, true));
        }

        public void OpenBattleLog(float animationDelay)
        {
            fsm.Fire(_openBattleLogWithDelay, new AnimationInformation(animationDelay, true));
        }

        public void OpenLeaderboard(float animationDelay)
        {
            fsm.Fire(_openLeaderboardWithDelay, new AnimationInformation(animationDelay, true));
        }

        public void OpenMissonBriefing(IMissionPresenter mission)
        {
            fsm.Fire(_openMissionBriefingTrigger, mission);
        }

        public void OpenPointOfInterest(PointOfInterest poi)
        {
            fsm.Fire(_openPointOfInterestTrigger, poi);
        }

        /// <summary>
        /// From Init's permit this opens Barracks with the delay; the AnimationInformation reaches
        /// Barracks' entry handler for OpenBarracks.
        /// </summary>
        public void OpenBarracks(float animationDelay)
        {
            fsm.Fire(_openBarracksWithDelay, new AnimationInformation(animationDelay, true));

        }

        public void OpenBarracksWithRegiment(IRegimentPresenter regiment)
        {
            fsm.Fire(_openBarracksWithRegimentTrigger, regiment);
        }

        /// <summary>
        /// Always a zero delay; only the flag comes from the caller. Only UnitStatsInfo, UnitItems,
        /// AbilityInformation and UnitLockedAbility permit BackToBarracks, so elsewhere it falls
        /// through to the unhandled-trigger handler.
        /// </summary>
        public void BackToBarracks(bool buildInAnimation)
        {
            fsm.Fire(_backToBarracksTrigger, new AnimationInformation(0.0f, buildInAnimation));
        }

        /// <summary>
        /// Packs the three values into one ItemEquippedEvent because the trigger carries a single
        /// payload; it only moves the machine while UnitItems is open.
        /// </summary>
        public void BackToBarracksAfterEquip(IRegimentPresenter regiment, IItemPresenter item,IStatsPresenter prevComparedStats)
        {
            var equipTransition = new ItemEquippedEvent
            {
                equippedItem = item,
                regiment = regiment,
                prevComparedStats = prevComparedStats
            };
            
            fsm.Fire(_equipItemTrigger,equipTransition);
        }

        /// <summary>
        /// Slot-based overload: permitted from Barracks and its sub-panels, and it re-enters
        /// UnitItems when the panel is already open.
        /// </summary>
        public void OpenUnitItems(IRegimentPresenter regiment, ISlotPresenter slot, Action<IItemPresenter> onItemSelected)
        {
            fsm.Fire(_openUnitItemsWithRegimentAndItemSlot, regiment, slot, onItemSelected);
        }

        /// <summary>
        /// Item-based overload uses a separate trigger, OpenUnitItemsAndSelectItem, so the entry
        /// handler can tell a preselected item from a preselected slot.
        /// </summary>
        public void OpenUnitItems(IRegimentPresenter regiment, IItemPresenter item, Action<IItemPresenter> onItemSelected)
        {
            fsm.Fire(_openUnitItemsWithRegimentAndItem, regiment, item, onItemSelected);
        }

        /// <summary>
        /// The destination depends on where the UI is: the barracks grid goes to Barracks, the
        /// drill-sergeant grid goes to DrillSergeant, and Barracks, UnitStatsInfo and UnitItems
        /// re-enter themselves with the new regiment.
        /// </summary>
        public void ActivePortraitSelected(IRegimentPresenter regiment, Action<IItemPresenter> onItemSelected)
        {
            fsm.Fire(_activePortraitSelectedWithRegimentTrigger, regiment, onItemSelected);
        }

        /// <summary>
        /// Ignored in Barracks and UnitLocked; from the stats, items, recovery and ability panels
        /// it closes back to Barracks.
        /// </summary>
        public void SamePortraitSelected()
        {
            fsm.Fire(Trigger.SamePortraitSelected);
        }

        /// <summary>
        /// Barracks and UnitStatsInfo re-enter on this trigger, so the regiment reaches their entry
        /// handlers.
        /// </summary>
        public void LockedPortraitSelected(IRegimentPresenter regiment)
        {
            fsm.Fire(_lockedPortraitWithRegimentTrigger, regiment);
        }

        public void RecoveringPortraitSelected(IRegimentPresenter regiment)
        {
            fsm.Fire(_recoveringPortraitSelectedWithRegimentTrigger, regiment);
        }

        public void OpenUnitStatsInfo(IRegimentPresenter regiment)
        {
            fsm.Fire(_openUnitStatsWithRegimentTrigger, regiment);
        }

        public void OpenUnitAbility(IRegimentPresenter regiment, IAbilityPresenter ability)
        {
            fsm.Fire(_openUnitAbilityWithRegimentAndAbility, regiment, ability);
        }

        public void OpenLockedUnitAbility(IRegimentPresenter regiment, IAbilityPresenter ability)
        {
            fsm.Fire(_openLockedUnitAbilityWithRegimentAndAbility, regiment, ability);
        }

        /// <summary>
        /// Wraps the regiment in a UnitUnlockedEvent; the grids and UnitLocked send it on to
        /// Barracks, whose unlock entry handler reads it.
        /// </summary>
        public void UnlockUnit(IRegimentPresenter unit)
        {
            var unlockedTransition = new UnitUnlockedEvent
            {
                unlockedRegiment = unit,
            };
            fsm.Fire(_onUnitUnlockedTrigger, unlockedTransition);
        }

        public void ShowPromotionRewards(PromotionInformation info)
        {
            fsm.Fire(_showPromotionRewardsTrigger, info);
        }

        /// <summary>
        /// Only UnitRecovery permits RecoveryCompleted; the event passed on to Barracks is newly
        /// constructed with no fields set.
        /// </summary>
        public void OnRecoveryCompleted()
        {
            fsm.Fire(_onRecoveryCompletedTrigger, new UnitRecoveryEvent());
        }

        public void OpenForgeUnits(float animationDelay)
        {
            fsm.Fire(_openForgeUnitsWithDelay, new AnimationInformation(animationDelay, true));
        }

        public void OpenForgeUnitsWithItem(IItemPresenter item)
        {
            fsm.Fire(_openForgeUnitsWithItem, item);
        }

        public void OpenForgeUnitsWithUnitAndItem(IRegimentPresenter regiment, IItemPresenter item)
        {
            fsm.Fire(_openForgeUnitsWithRegimentAndItem, regiment, item);
        }

        public void OpenCurrentForging(IItemPresenter item, Action<IRegimentPresenter, IItemPresenter> onItemTapped)
        {
            fsm.Fire(_openCurrentForging, item, onItemTapped);
        }

        /// <summary>
        /// ForgeUnits re-enters itself on this trigger, and CurrentForging returns to its parent
        /// ForgeUnits.
        /// </summary>
        public void BackToForge()
        {
            fsm.Fire(Trigger.BackToForge);
        }

        public void OpenDrillSergeant(float animationDelay)
        {
            fsm.Fire(_openDrillSergeantWithDelay, new AnimationInformation(animationDelay, true));
        }

        /// <summary>
        /// Permitted from WorldMap, UnitStatsInfo and AbilityInformation; DrillSergeant's entry
        /// handler for this trigger receives both the regiment and the upgrade.
        /// </summary>
        public void OpenDrillSergeantWithUnitAndUpgrade(IRegimentPresenter reg, IUpgradePresenter upgrade)
        {
            fsm.Fire(_openDrillSergeantWithUnitAndUpgrade, reg, upgrade);
        }

        public void OpenDrillSergeantWithUnit(IRegimentPresenter reg)
        {
            fsm.Fire(_openDrillSergeantWithUnit, reg);
        }

        public void LogEntry(string message)
        {
        }

        /// <summary>
        /// Passes IsReentry so the view can tell a reentry, such as a new portrait selected in
        /// Barracks, apart from actually leaving the screen.
        /// </summary>
        void OnStateExit(State state, StateMachine<State,Trigger>.Transition transition)
        {
            _viewDelegate.OnStateExit(state, transition.IsReentry);
        }
        
        /// <summary>
        /// Runs after the view and observers on every entry; the state is sent as its enum name, so
        /// renaming a State member changes the string the tutorial controller receives.
        /// </summary>
        void TutorialEntryHook(State state)
        {
            // Init is skipped, so a ResetToInit back to Init, including its reentry, causes no
            // tutorial action.
            if (state != State.Init)
            {
                GameFlowManager._TutorialController.HandleTutorialGameAction(Tutorial.TutorialGameAction.ChangedWorldMapState, state.ToString());
                GameFlowManager._TutorialController.TryStartingTutorial(Tutorial.TutorialEntryPoint.ChangedUIState, state.ToString(), null);
            }
        }
        
        /// <summary>
        /// Entry order is fixed: the view builds the screen first, then observers learn the state,
        /// then the tutorial hook runs against the screen already shown.
        /// </summary>
        void OnStateEntry(State state)
        {
            _viewDelegate.OnStateEntry(state);
            // Iterates over a copy because a List must not be changed during ForEach; an observer
            // may register or unregister from inside its callback.
            new List<IFsmStateChangeObserver>(_stateChangeObservers).ForEach(o => o.OnStateChanged(state));
            TutorialEntryHook(state);
        }

        /// <summary>
        /// The typed overloads match the payload arity of the triggers, from one value to three,
        /// and otherwise follow the same order as the parameterless version.
        /// </summary>
        void OnStateEntry<T1>(State state, T1 arg1)
        {
            _viewDelegate.OnStateEntry<T1>(state, arg1);
            new List<IFsmStateChangeObserver>(_stateChangeObservers).ForEach(o => o.OnStateChanged(state));
            TutorialEntryHook(state);
        }
        
        void OnStateEntry<T1, T2>(State state, T1 arg1, T2 arg2)
        {
            _viewDelegate.OnStateEntry<T1,T2>(state, arg1, arg2);
            new List<IFsmStateChangeObserver>(_stateChangeObservers).ForEach(o => o.OnStateChanged(state));
            TutorialEntryHook(state);
        }

        void OnStateEntry<T1, T2, T3>(State state, T1 arg1, T2 arg2, T3 arg3)
        {
            _viewDelegate.OnStateEntry<T1, T2, T3>(state, arg1, arg2, arg3);
            new List<IFsmStateChangeObserver>(_stateChangeObservers).ForEach(o => o.OnStateChanged(state));
            TutorialEntryHook(state);
        }
        
        /// <summary>
        /// Stateless also counts superstates, so while UnitItems is open IsInState(State.Barracks)
        /// and IsInState(State.Init) both return true.
        /// </summary>
        public bool IsInState(State state)
        {
            return fsm.IsInState(state);
        }
        
        /// <summary>
        /// Returns the innermost active state only, for example UnitItems rather than its
        /// superstate Barracks.
        /// </summary>
        public State CurrentState
        {
            get { return fsm.State; }
        }

        /// <summary>
        /// Passes the lookup straight through to the machine, adding no logic of its own.
        /// </summary>
        public State GetSuperstateOrReturnSameStateOf(State state)
        {
            return fsm.GetSuperstateOrReturnSameStateOf(state);
        }
        
        /// <summary>
        /// Registering the same observer twice has no effect, so it is notified only once per
        /// entry.
        /// </summary>
        public void RegisterStateChangedObserver(IFsmStateChangeObserver observer)
        {
            if (!_stateChangeObservers.Contains(observer))
                _stateChangeObservers.Add(observer);
        }
        
        /// <summary>
        /// Unregistering an observer that is not in the list does nothing.
        /// </summary>
        public void UnregisterStateChangedObserver(IFsmStateChangeObserver observer)
        {
            if (_stateChangeObservers.Contains(observer))
                _stateChangeObservers.Remove(observer);
        }
    }
}
