/*
 * Creates and caches the screen handler for each UI state. Init must run first, because it stores
 * the services the handlers are built from. It also creates one tooltip pool that both tooltip
 * managers share, so only one tooltip is visible between them. GetStateHandler builds a handler
 * the first time a state is asked for and returns that same instance afterwards. Cleanup disposes
 * all handlers and empties the cache, so the next request builds fresh ones. InitState is an empty
 * handler whose close request is always granted.
 */
using System.Collections.Generic;

using UnityEngine;

using HeroUI.Presenter;
using HeroUI.Screens.Barracks;
using HeroUI.Screens.BrigandIsland;
using HeroUI.Screens.DailyLoginRewardsScreen;
using HeroUI.Screens.DrillSergeant;
using HeroUI.Screens.Forge;
using HeroUI.Screens.ForgeUnits;
using HeroUI.Screens.Harbour;
using HeroUI.Screens.Inventory;
using HeroUI.Screens.NavigationRoot;
using HeroUI.Screens.RegimentGrid;
using HeroUI.Screens.WorldMap;
using HeroUI.Leaderboard;
using HeroUI.Tooltips;
using Hero.Controllers;
using HeroUI.Screens.BattleLog;

namespace HeroUI
{
    class InitState : IUIStateBaseHandler
    {
		public InitState()
		{
		}

        public void OnExit(bool IsReentry)
        {
        }

        public bool CloseRequest()
        {
            return true;
        }

        public void Dispose()
        {
        }
    }

    public class UIStateHandlerFactory
    {
        /// <summary>
        /// Cache keyed by state, holding one handler per state until Cleanup.
        /// </summary>
        private Dictionary<State, IUIStateBaseHandler> _stateHandlers = new Dictionary<State, IUIStateBaseHandler>();
        private IUIExecutor _uiStateMachine;
        private IViewPresenter _viewPresenter;
        private IActionPresenter _actionPresenter;
        private IUnityResourceInstantiator _uiFactory;
        private IPopupFactory _popupFactory;
		private ITooltipPool _tooltipPool;
		/// <summary>
		/// Drawn on the NGUI layer. It is passed to the reward, leaderboard, notification and daily
		/// login screens, and wrapped for Barracks and DrillSergeant.
		/// </summary>
		private BaseTooltipManager _tooltipManager;
		/// <summary>
		/// Drawn on the BattleParticleOverlay layer. Only the leaderboard reward animation and
		/// GatchaRewardScreen receive it.
		/// </summary>
		private ITooltipManager _downTooltipManager;
		/// <summary>
		/// Kept so that the open, assault and closed Brigand Island screens can be built around the
		/// same base screen.
		/// </summary>
		private HeroUI.Screens.BrigandIsland.BrigandIslandScreen _brigandIslandScreen;
		private ResourceController _resourceController;
		private ScreenServices _services;
        /// <summary>
        /// Set when the Barracks handler is built and reset by Cleanup; it is null until then.
        /// </summary>
        public BarracksScreen BarrackScreen { get; private set; }

        public UIStateHandlerFactory()
        {
        }

		public void Init(IUIExecutor uiStateMachine, IViewPresenter viewPresenter, IActionPresenter actionPresenter, IPopupFactory popupFactory, IUnityResourceInstantiator uiFactory, ResourceController resourceController, TimerController timerController, ScreenServices services)
        {
            _uiStateMachine = uiStateMachine;
            _viewPresenter = viewPresenter;
            _actionPresenter = actionPresenter;
            _uiFactory = uiFactory;
            _tooltipPool = new TooltipPool(uiFactory);
            _tooltipManager = new BaseTooltipManager(uiFactory, _tooltipPool);
			// Both managers take their layer from the project's named layers, and NameToLayer
			// returns -1 for a name that does not exist.
			_tooltipManager.ChangeLayer(LayerMask.NameToLayer("NGUI"));
			_downTooltipManager = new DownTooltipManager(uiFactory, _tooltipPool);
			// Overrides the NGUI layer that the DownTooltipManager constructor sets.
			_downTooltipManager.ChangeLayer(LayerMask.NameToLayer("BattleParticleOverlay"));
			_popupFactory = popupFactory;
            _resourceController = resourceController;
			_services = services;
        }

        public void Cleanup()
        {
            // Disposal happens before Clear, because the dictionary is the only reference this
            // factory keeps to each handler.
            foreach (var stateHandler in _stateHandlers)
            {
                stateHandler.Value.Dispose();
            }

            _stateHandlers.Clear();
            _viewPresenter.UnregisterAll();

			// Reset so that a Brigand Island sub-state built after cleanup cannot reach the
			// disposed base screen.
			_brigandIslandScreen = null;
			BarrackScreen = null;
        }

        public IUIStateBaseHandler GetStateHandler(State state)
        {
            if (!_stateHandlers.ContainsKey(state))
            {
                // For example, the first call for State.Harbour builds a HarbourScreen and stores
                // it, and the second call returns that stored instance.
                _stateHandlers[state] = CreateStateHandlerForState(state);
            }

            return _stateHandlers[state];
        }

        private IUIStateBaseHandler CreateStateHandlerForState(State state)
        {
            switch (state)
            {
                case State.Init:
                    return new InitState();
                case State.WorldMap:
                    return new WorldMapScreen(_viewPresenter, _actionPresenter, _uiStateMachine, _uiFactory);
                case State.Harbour:
					return new HarbourScreen(_services);
                case State.Merchant:
					return new MerchantScreen(_services);
                case State.Expeditions:
					return new ExpeditionsScreen(_services);
				// Stored before being returned. The open, assault and closed sub-states receive
				// whatever this field holds when they are first built, which is null if
				// BrigandIsland has not been built since the last Cleanup.
				case State.BrigandIsland:
					_brigandIslandScreen = new BrigandIslandScreen(_viewPresenter, _actionPresenter, _uiStateMachine, _uiFactory, _popupFactory);
					return _brigandIslandScreen;
				case State.BrigandIslandOpen:
					return new BrigandIslandOpenScreen(_services, _brigandIslandScreen);
				case State.BrigandIslandAssault:
					return new BrigandIslandAssaultScreen(_services, _brigandIslandScreen);
				case State.BrigandIslandClosed:
					return new BrigandIslandOpenScreen(_services, _brigandIslandScreen);
                case State.PointOfInterest:
                    return new PointOfInterestScreen(_uiStateMachine, _actionPresenter, _viewPresenter, _uiFactory);
                case State.MissionBriefing:
                    return new MissionBriefingScreen(_uiStateMachine, _actionPresenter, _uiFactory, _viewPresenter, _popupFactory);
                case State.NavigationRoot:
                    return new NavigationRoot(_viewPresenter, _uiStateMachine, _popupFactory);
                // Barracks and DrillSergeant each get their own wrapper around the NGUI manager,
                // so their text tooltips use the plain text down widget instead.
                case State.Barracks:
					BarrackScreen = new BarracksScreen(_viewPresenter, _actionPresenter, _uiStateMachine, _uiFactory, _popupFactory, new PlainTextDownTooltipManagerWrapper(_tooltipManager));
					return BarrackScreen;
		        case State.DrillSergeant:
					return new DrillSergeantScreen(_services, _viewPresenter, new PlainTextDownTooltipManagerWrapper(_tooltipManager));
		        case State.ForgeUnits:
					return new ForgeScreen(_services);
		        case State.CurrentForging:
					return new ForgingProgressScreen(_viewPresenter, _actionPresenter, _uiStateMachine, _uiFactory, _popupFactory);
                case State.UnitItems:
					return new ItemEquipScreen(_viewPresenter, _actionPresenter, _uiStateMachine, _uiFactory);
		        case State.AbilityInformation:
					return new AbilityInformationScreen(_viewPresenter, _uiStateMachine);
                case State.UnitLocked:
					return new UnitLockedScreen(_viewPresenter, _uiStateMachine, _actionPresenter);
              	case State.UnitRecovery:
					return new UnitRecoveryScreen(_viewPresenter, _actionPresenter, _uiStateMachine, _uiFactory, _popupFactory);
                // Same screen class as AbilityInformation, but a separate cached instance.
                case State.UnitLockedAbility:
					return new AbilityInformationScreen(_viewPresenter, _uiStateMachine);
                case State.UnitStatsInfo:
					return new UnitStatsInfoScreen(_viewPresenter, _uiStateMachine, _uiFactory);
                case State.LiberationRewards:
					return new LiberationRewardScreen(_uiFactory, _tooltipManager, _uiStateMachine);
                case State.LeaderboardRewards:
					return new LeaderboardRewardScreen(_uiFactory, _tooltipManager, _uiStateMachine, _viewPresenter);
                case State.LeaderboardAnimRewards:
					return new LeaderboardRewardsAnimScreen(_viewPresenter, _uiStateMachine, _uiFactory, _downTooltipManager, _resourceController, _services);
                case State.LeaderboardNewSeason:
					return new LeaderboardNewSeasonScreen(_uiFactory, _tooltipManager, _uiStateMachine);
                case State.LeaderboardBracketChanged:
					return new LeaderboardBracketChangedScreen(_uiFactory, _tooltipManager, _uiStateMachine);
				case State.GatchaRewards:
					return new GatchaRewardScreen(_viewPresenter, _uiStateMachine, _uiFactory, _downTooltipManager, _services);
                case State.Leaderboard:
					return new LeaderboardScreen(_viewPresenter, _uiStateMachine, _actionPresenter, _uiFactory, _popupFactory);
                case State.BattleLog:
					return new BattleLogScreen(_viewPresenter, _uiStateMachine, _actionPresenter, _uiFactory);
                case State.NotificationPopup:
					return new NotificationScreen(_uiFactory, _tooltipManager, _uiStateMachine);
                case State.Inventory:
					return new InventoryScreen(_viewPresenter, _uiStateMachine, _actionPresenter, _uiFactory, _popupFactory);
                case State.PromotionRewards:
					return new RegimentPromotionScreen(_viewPresenter, _uiStateMachine, _uiFactory, _actionPresenter);
                // One grid screen class serves two states, told apart by RegimentGridType.
                case State.RegimentGridBarracks:
					return new RegimentGridScreen(_viewPresenter, _actionPresenter, _uiStateMachine, _popupFactory, _uiFactory, RegimentGridType.Barracks);
                case State.RegimentGridDrillSergeant:
					return new RegimentGridScreen(_viewPresenter, _actionPresenter, _uiStateMachine, _popupFactory, _uiFactory, RegimentGridType.DrillSergeant);
				case State.DailyLoginRewards:
					// Receives only the daily login source from the view presenter, not the
					// presenter itself.
					return new DailyLoginRewardsScreen(_viewPresenter.DailyLoginRewardsPresenterSource, _uiFactory, _tooltipManager, _services);

                // An unhandled state is logged and yields null, which GetStateHandler caches like
                // any other result.
                default:
                    DebugLog.Error("No Screen handler defined for state type {0}", state);
                    return null;
            }
        }
    }
}
