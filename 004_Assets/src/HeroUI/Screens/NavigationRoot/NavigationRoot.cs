/*
 * Runs the navigation bar as a UI state. On entry it builds its view once from a loaded prefab and
 * shows it. It then wires the view's button events and the presenters' refresh callbacks to its
 * own handlers, and on exit it hides the view and removes those subscriptions. Button handlers
 * forward to the executor with a 0.3 s animation time, which drops to 0 when the nav bar presenter
 * reports the world map state. The view outlives each exit, so OnEntry and OnExit must stay paired
 * or event handlers pile up.
 */
using UnityEngine;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;

namespace HeroUI.Screens.NavigationRoot
{
	public class NavigationRoot : IUIStateBaseHandler, IUIStateHandler, IFsmStateChangeObserver
	{
		/// <summary>
		/// Created once by CreateViewIfNull and kept afterwards; OnExit only hides it, so every
		/// later OnEntry reuses the same instance and its already assigned callbacks.
		/// </summary>
		private NavigationRootScreenView _view;

		private IUIExecutor _executor;
		private IViewPresenter _presenter;

		private Shop.Screens.ShopScreen _shopScreen;

		private IPopupFactory _popupFactory;

		/// <summary>
		/// Fetched on each OnEntry and used again by OnExit to unregister, so OnExit relies on an
		/// earlier OnEntry having set them.
		/// </summary>
		INavigationPresenter _barracksPresenter;
		INavigationPresenter _drillPresenter;
		INavigationPresenter _forgePresenter;
		INavigationPresenter _mapPresenter;

		/// <summary>
		/// Supplies CurrentState for choosing animation times, and reports state changes back
		/// through OnStateChanged.
		/// </summary>
		WorldmapUiStatePresenter _navbarStatePresenter;

		public NavigationRoot(IViewPresenter presenter, IUIExecutor executor, IPopupFactory popupFactory)
		{
			_executor = executor;
			_presenter = presenter;
			_popupFactory = popupFactory;
		}

		public void OnEntry()
		{
			DebugLog.Info("Entering the navigation root");

			CreateViewIfNull();

			ShowView();

			// Added on every entry and removed in OnExit; because the view survives exits, a
			// missing removal would make each press fire once per past entry.
			_view.BarracksButton.OnOpenMenu += OpenBarracks;
			_view.DrillSgtButton.OnOpenMenu += OpenDrillSergeant;
			_view.ForgeButton.OnOpenMenu += OpenForge;
			_view.WorldMapButton.OnOpenMenu += OpenWorldMap;

			_barracksPresenter = _presenter.GetBarracksButtonPresenter();
			_barracksPresenter.RegisterRefresh(RefreshBarracks);
			_drillPresenter = _presenter.GetDrillSgtButtonPresenter();
			_drillPresenter.RegisterRefresh(RefreshDrillSgt);
			_forgePresenter = _presenter.GetForgeButtonPresenter();
			_forgePresenter.RegisterRefresh(RefreshForge);
			_mapPresenter = _presenter.GetWorldMapButtonPresenter();
			_mapPresenter.RegisterRefresh(RefreshMap);

			_navbarStatePresenter = _presenter.GetNavigationBarPresenter();
			// Lets OnStateChanged move the highlighted nav bar button whenever the state changes.
			_navbarStatePresenter.RegisterOnStateChange(this);

			if ( _presenter.IsFeatureUnlocked( FeatureType.Shop ) )
			{
				_view.Resource3Sprite.width = 190; 
			}
			else
			{
				_view.Resource3Sprite.width = 190; 
			}

			// The user id label starts visible; OpenWorldMap shows it again, while the barracks,
			// drill sergeant and forge buttons hide it.
			ShowId(true);
		}

		public void OnExit(bool IsReentry)
		{
			DebugLog.Info("Exiting the NavigationRoot");

			HideView();

			if (_view != null)
			{
				_view.BarracksButton.OnOpenMenu -= OpenBarracks;
				_view.DrillSgtButton.OnOpenMenu -= OpenDrillSergeant;
				_view.ForgeButton.OnOpenMenu -= OpenForge;
				_view.WorldMapButton.OnOpenMenu -= OpenWorldMap;
			}
			
			_barracksPresenter.UnregisterRefresh(RefreshBarracks);
				_drillPresenter.UnregisterRefresh(RefreshDrillSgt);
				_forgePresenter.UnregisterRefresh(RefreshForge);
				_mapPresenter.UnregisterRefresh(RefreshMap);
			_navbarStatePresenter.UnregisterOnStateChange(this);
		}

		public bool CloseRequest()
		{
			return true;
		}

		private void CreateViewIfNull()
		{
			if (_view != null)
				return;

			// The instantiated panel is parented with worldPositionStays false so it keeps its
			// local layout, and stays inactive until ShowView activates it.
			var navigationScreen = Object.Instantiate(ResourcesManager.Instance.Load(LoadingConstants.NAVIGATIONROOT_PANEL)) as GameObject;

			navigationScreen.transform.SetParent(UiUtils.RootPanel.transform, false);
			navigationScreen.SetActive(false);

			_view = navigationScreen.GetComponent<NavigationRootScreenView>();

			// These are plain Action fields, so assignment replaces any earlier handler rather
			// than stacking another; this runs only once because the view is created only once.
			_view.OnShopButtonPressedAction = OpenShop;
			_view.OnSettingsButtonPressedAction = OpenSettings;
			_view.OnLeaderboardButtonPressedAction = OpenLeaderboard;
			_view.OnBattleLogButtonPressedAction = OpenBattleLog;
			_view.OnInventoryButtonPressedAction = OpenInventory;

			_view.OnAndroidBackButtonPressedAction = AndroidBackButtonPressed;

			// Init must come before LoadResources, since LoadResource looks up the resource widget
			// map that Init builds.
			_view.Init(_presenter, _popupFactory, _executor);

			LoadResources();
		}

		/// <summary>
		/// From the world map state the transition is instant (animationTime 0); from any other
		/// state it animates over 0.3 s.
		/// </summary>
		public void OpenBarracks()
		{
			var animationTime = 0.3f;

			if (_navbarStatePresenter.CurrentState == State.WorldMap)
			{
				animationTime = 0f;
			}

			_executor.NavBarBarracksButtonPressed(animationTime);

			ShowId(false);
		}

		public void OpenDrillSergeant()
		{
			var animationTime = 0.3f;

			if (_navbarStatePresenter.CurrentState == State.WorldMap)
			{
				animationTime = 0f;
			}

			_executor.NavBarDrillSergeantButtonPressed(animationTime);

			ShowId(false);
		}

		public void OpenForge()
		{
			var animationTime = 0.3f;

			if (_navbarStatePresenter.CurrentState == State.WorldMap)
			{
				animationTime = 0f;
			}

			_executor.OpenForgeUnits(animationTime);

			ShowId(false);
		}

		/// <summary>
		/// Passes no animation time and shows the user id label again, unlike the other section
		/// buttons.
		/// </summary>
		public void OpenWorldMap()
		{
			_executor.OpenWorldMap();

			ShowId(true);
		}

		/// <summary>
		/// Leaderboard, battle log and inventory share the same timing rule but leave the user id
		/// label as it is.
		/// </summary>
		public void OpenLeaderboard()
		{
			var animationTime = 0.3f;

			if (_navbarStatePresenter.CurrentState == State.WorldMap)
			{
				animationTime = 0f;
			}

			_executor.OpenLeaderboard(animationTime);
		}

		public void OpenBattleLog()
		{
			var animationTime = 0.3f;

			if (_navbarStatePresenter.CurrentState == State.WorldMap)
			{
				animationTime = 0f;
			}

			_executor.OpenBattleLog(animationTime);
		}

		public void OpenInventory()
		{
			var animationTime = 0.3f;

			if (_navbarStatePresenter.CurrentState == State.WorldMap)
			{
				animationTime = 0f;
			}

			_executor.OpenInventory(animationTime);
		}

		/// <summary>
		/// Toggles the label and rewrites its text on each call; a null identity is formatted as an
		/// empty string, giving "User: ".
		/// </summary>
		private void ShowId( bool show )
		{
			_view.UserId.gameObject.SetActive(show);
			string userId = IdentityPreferences.GetIdentity("userId", null);
			_view.UserId.text = string.Format("User: {0}", userId);
		}

		/// <summary>
		/// Improvements and visibility are recomputed on every entry so the bar reflects the
		/// presenter's current state.
		/// </summary>
		private void ShowView()
		{
			if (_view != null)
			{
				_view.Show();
				_view.ShowImprovements(_presenter);
				_view.SetVisibility(_presenter);
			}
		}

		private void HideView()
		{
			if (_view != null)
			{
				_view.Hide();
			}
		}

		private void OpenShop()
		{
			_popupFactory.ShowShopScreen(()=>{}, "top_bar");
		}

		private void OpenSettings()
		{
			_popupFactory.ShowSettingsScreen();
		}

		private void LoadResources()
		{
			// Resource types with no matching widget in the view are skipped by LoadResource.
			foreach (IUserResourcePresenter resource in _presenter.GetPlayerResources())
			{
				_view.LoadResource(resource);
			}
		}

		/// <summary>
		/// Callbacks registered with the button presenters; each one recomputes a single button's
		/// improvement indicator.
		/// </summary>
		public void RefreshBarracks()
		{
			_view.ShowBarracksImprovement(_presenter);
		}

		public void RefreshDrillSgt()
		{
			_view.ShowDrillSgtImprovement(_presenter);
		}


		public void RefreshMap()
		{
			_view.ShowMapImprovement(_presenter);
		}
		
		public void RefreshForge()
		{
			_view.ShowForgeImprovement(_presenter);
		}

		public void OnStateChanged(State newState)
		{
			_view.OnStateChanged(newState);
		}

		/// <summary>
		/// Checked in order: an open popup is closed first, then the app quits only in the world
		/// map state, and any other state asks the executor to close.
		/// </summary>
		private void AndroidBackButtonPressed()
		{
			bool isPopupActive = _popupFactory.IsPopupActive();
			if (isPopupActive == true)
			{
				_popupFactory.CloseCurrentPopup();
			}
			else if (_executor.CurrentState == State.WorldMap)
			{
				Application.Quit();
			}
			else
			{
				_executor.CloseRequest();
			}
		}

		public void Dispose ()
		{
		}
	}
}
