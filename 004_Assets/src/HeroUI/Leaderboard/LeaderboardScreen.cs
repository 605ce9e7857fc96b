/*
 * Drives the leaderboard screen: it builds the view, plays its in and out tweens on state entry
 * and exit, and answers the view's refresh requests through RefreshRanking. Each ranking type has
 * its own results field, refresh timestamp and in-flight flag. RefreshRanking checks the cache,
 * then the flag, then asks the leaderboards controller, and the callbacks store the result, render
 * it and clear the flag. All-time requests go through RefreshRankings and render with ShowRanking,
 * while season requests always use the monthly slot and render with ShowLeaderboard.
 */
using System;
using HeroUI.Presenter;
using UnityEngine;
using Objects = HeroUI.Presenter.Objects;

namespace HeroUI.Leaderboard
{
    public class LeaderboardScreen :
		TransitioningScreen,
		IUIStateHandler<AnimationInformation>
    {
	    private LeaderboardScreenView _view;
		private IUIExecutor           _executor;
	    private IViewPresenter        _presenter;
        private IUnityResourceInstantiator _uiFactory;
		/// <summary>
		/// Cache lifetime in seconds, read from the config cooldown; a stored result is reused only
		/// while the current Unix time is below its timestamp plus this value.
		/// </summary>
		private double                 _refreshTime;
        /// <summary>
        /// Locks the entire process of fetching trophies from server.
        /// </summary>
        private bool _fetchingTrophies = false;
        /// <summary>
        /// Last trophies result and the Unix time it was stored. The same pair repeats for medals,
        /// army score, skulls and monthly, and all of them are written only by CacheResults.
        /// </summary>
        private LeaderboardResults _trophiesResults;
        private double _trophiesRefreshTime;
        /// <summary>
        /// Locks the entire process of fetching medals from server.
        /// </summary>
        private bool _fetchingMedals = false;
        private LeaderboardResults _medalsResults;
        private double _medalsRefreshTime;
        /// <summary>
        /// Locks the entire process of fetching armyScore from server.
        /// </summary>
        private bool _fetchingArmyScore = false;
        private LeaderboardResults _armyScoreResults;
        private double _armyScoreRefreshTime;
        /// <summary>
        /// Locks the entire process of fetching skulls from server.
        /// </summary>
        private bool _fetchingSkulls = false;
        private LeaderboardResults _skullsResults;
        private double _skullsRefreshTime;
        /// <summary>
        /// Locks the entire process of fetching the monthly leaderboard from server.
        /// </summary>
        private bool _fetchingMontlhy = false;
        private LeaderboardResults _monthlyRanking;
        private double _monthlyRefreshTime;
        private IPopupFactory      _popupFactory;

        public LeaderboardScreen(
            IViewPresenter presenter,
            IUIExecutor     executor,
            Presenter.IActionPresenter actions,
            IUnityResourceInstantiator uiFactory,
            IPopupFactory popupFactory)
		{
			_executor    = executor;
			_presenter   = presenter;
			_uiFactory   = uiFactory;
			_popupFactory = popupFactory;
            _refreshTime = _presenter.GameConfig._LeaderboardRefreshCooldown;

            // The view is built right away so the tween properties, which read from it, have a
            // view to return tweens from.
            CreateViewIfNull();
		}

	    protected override UITweener transitionInTween {
	        // The setter ignores assignments; the tween always comes from the current view.
	        get { return _view.BuildUpTween; }
	        set {}
	    }

	    protected override UITweener transitionOutTween
        {
	        get { return _view.BuildDownTween; }
	        set {}
	    }

	    public void OnEntry()
		{
			// Entering without arguments means a zero delay, with the flag set to false.
			OnEntryWithArguments(new AnimationInformation(0.0f, false));
		}

		public void OnEntryWithArguments(AnimationInformation animationInfo)
		{
			Show(animationInfo.Delay);
		}

		public void OnExit(bool IsReentry)
		{
			// On a reentry no out animation runs and the view stays up; otherwise hiding waits for
			// the out tween to finish.
			if (!IsReentry)
			{
				ShowTransitionOutAnimation();
			}
		}

		public bool CloseRequest()
		{
			return true;
		}

		protected override void OnTransitionOutFinished()
		{
			// The view hook is hidden only after the out tween, so the animation stays visible
			// while it plays.
			if (_view != null) 
				HideView();
			base.OnTransitionOutFinished();
		}

		protected override void OnTransitionInAnimFinished()
		{
			_view.AdjustTabHeight();
			base.OnTransitionInAnimFinished();
		}

		private void HideView()
		{
	        _view.ScreenViewHook.Hide();
	    }

		public void Show(float delay)
		{
		    // Ensures a view exists before its hook is shown and the in tween starts.
		    CreateViewIfNull();

		    _view.ScreenViewHook.Show();

			ShowTransitionInAnimation(delay);
			_view.ResetButtonFlow();
		}

		// this method could control the wether a RefreshRanking callback should be ran
        // once per request.
        private bool IsCallbackUnLock(LeaderboardRankingType type)
        {
            // True only for one of the five known types whose flag is clear; any other type yields
            // false, so RefreshRanking logs a warning and never fetches it.
            return
                (type == LeaderboardRankingType.trophies && !_fetchingTrophies) ||
                (type == LeaderboardRankingType.medals && !_fetchingMedals) ||
                (type == LeaderboardRankingType.armyScore && !_fetchingArmyScore) ||
                (type == LeaderboardRankingType.skulls && !_fetchingSkulls) ||
                (type == LeaderboardRankingType.monthly && !_fetchingMontlhy);
        }

        private void LockCallbacks(LeaderboardRankingType type)
        {
            // Unknown types leave every flag untouched.
            if (type == LeaderboardRankingType.trophies)
                _fetchingTrophies = true;
            else if (type == LeaderboardRankingType.medals)
                _fetchingMedals = true;
            else if (type == LeaderboardRankingType.armyScore)
                _fetchingArmyScore = true;
            else if (type == LeaderboardRankingType.skulls)
                _fetchingSkulls = true;
            else if (type == LeaderboardRankingType.monthly)
                _fetchingMontlhy = true;
        }

        private void UnlockCallbacks(LeaderboardRankingType type)
        {
            // Called from both the success and the failure callbacks, so a failed request does not
            // leave its type locked.
            if (type == LeaderboardRankingType.trophies)
                _fetchingTrophies = false;
            else if (type == LeaderboardRankingType.medals)
                _fetchingMedals = false;
            else if (type == LeaderboardRankingType.armyScore)
                _fetchingArmyScore = false;
            else if (type == LeaderboardRankingType.skulls)
                _fetchingSkulls = false;
            else if (type == LeaderboardRankingType.monthly)
                _fetchingMontlhy = false;
        }

		/// <summary>
		/// Handed to the view as its refresh callback in CreateViewIfNull. The branch depends on
		/// the view's SeasonState, and any other state does nothing.
		/// </summary>
		private void RefreshRanking(LeaderboardRankingType type)
		{
			if(_view.SeasonState == Season.allTime){
				 // A miss covers both an expired entry and a stored null.
				 RankingResults cachedResults = GetCachedResults(type) as RankingResults;
	            if (cachedResults == null)
				{
					// overshooting the system when this method is handled too fast
					if (IsCallbackUnLock(type))
					{
						// The flag is set before the request, so a second call while it is in
						// flight takes the warning branch instead of starting another request.
						LockCallbacks(type);
						_view.WarlordsTab.Show(WarlordsTabState.fetching);
						_presenter.LeaderboardsCtrl.RefreshRankings(type, (RankingResults newResults) =>
	                    {
	                        // Caches before rendering and unlocks last.
	                        CacheResults(type, newResults);
	                        ShowRanking(newResults);
                            UnlockCallbacks(type);
	                    }, (Exception e) =>
	                    {
	                        // On failure nothing is cached, so the next call fetches again;
	                        // ShowRanking(null) puts the tab into its error state.
	                        _view.SpinnerSprite.SetActive(false);
	                        ShowRanking(null);
                            DebugLog.Warning(e.StackTrace);
                            UnlockCallbacks(type);
	                    });
					}
					else
					{
						DebugLog.Warning("overshooting _presenter.LeaderboardsCtrl.RefreshRankings(...)");
					}
	            }
	            else
	            {
	                ShowRanking(cachedResults);
	            }
			}else if(_view.SeasonState == Season.season){
				// This branch always reads and writes the monthly slot, while the in-flight flag
				// is the one for the requested type.
				MonthlyRankings cachedResults = GetCachedResults(LeaderboardRankingType.monthly) as MonthlyRankings;
	            if (cachedResults == null)
				{
					// overshooting the system when this method is handled too fast
					if (IsCallbackUnLock(type))
					{
						LockCallbacks(type);
						_view.WarlordsTab.Show(WarlordsTabState.fetching);
						
						_presenter.LeaderboardsCtrl.GetMonthlyGlobalLeaderboard(monthlyRanking =>
	                    {
	                        CacheResults(LeaderboardRankingType.monthly , monthlyRanking);
							ShowLeaderboard(monthlyRanking, _presenter.LeaderboardsCtrl.CurrentConfig);
	                        UnlockCallbacks(type);
	                    }, exception => 
						{
							DebugLog.Info("Could not load global monthly season leaderboard");
							// Storing null updates the monthly timestamp, but GetCachedResults
							// still returns null, so the next call fetches again; rendering null
							// gives the empty leaderboard.
							CacheResults(LeaderboardRankingType.monthly , null);
							ShowLeaderboard(null, _presenter.LeaderboardsCtrl.CurrentConfig);
							UnlockCallbacks(type);
						});
					}
					else
					{
						DebugLog.Warning("overshooting _presenter.LeaderboardsCtrl.GetMonthlyGlobalLeaderboard(...)");
					}
	            }
	            else
	            {
					ShowLeaderboard(cachedResults, _presenter.LeaderboardsCtrl.CurrentConfig);
	            }
			}
	        
        }
        /// <summary>
        /// Stores the results with the current time; unknown types are dropped.
        /// </summary>
        private void CacheResults(LeaderboardRankingType type, LeaderboardResults results)
        {
            if (type == LeaderboardRankingType.trophies)
            {    _trophiesResults = results;
                _trophiesRefreshTime = HeroTime.UtcNowUnixFractionalSeconds;
            }
            else if (type == LeaderboardRankingType.medals)
            {
                _medalsResults = results;
                _medalsRefreshTime = HeroTime.UtcNowUnixFractionalSeconds;
            }
            else if (type == LeaderboardRankingType.armyScore)
            {
                _armyScoreResults = results;
                _armyScoreRefreshTime = HeroTime.UtcNowUnixFractionalSeconds;
            }
            else if(type == LeaderboardRankingType.skulls)
            {
                _skullsResults = results;
                _skullsRefreshTime = HeroTime.UtcNowUnixFractionalSeconds;
            }
            else if(type == LeaderboardRankingType.monthly)
            {
                _monthlyRanking = results;
                _monthlyRefreshTime = HeroTime.UtcNowUnixFractionalSeconds;
            }
        }

        private LeaderboardResults GetCachedResults(LeaderboardRankingType type)
        {
            LeaderboardResults cachedResults = null;
            // Example: with a 60-second cooldown and a timestamp of 1000, a call at 1059.5 returns
            // the stored value and a call at 1060 returns null. Timestamps start at 0, so the
            // first lookup for each type misses unless the cooldown exceeds the current Unix time.
            if (type == LeaderboardRankingType.trophies &&
                HeroTime.UtcNowUnixFractionalSeconds < (_trophiesRefreshTime + _refreshTime))
                cachedResults = _trophiesResults;
            else if (type == LeaderboardRankingType.medals &&
                HeroTime.UtcNowUnixFractionalSeconds < (_medalsRefreshTime + _refreshTime))
                cachedResults = _medalsResults;
            else if (type == LeaderboardRankingType.armyScore &&
                HeroTime.UtcNowUnixFractionalSeconds < (_armyScoreRefreshTime + _refreshTime))
                cachedResults = _armyScoreResults;
            else if (type == LeaderboardRankingType.skulls &&
                HeroTime.UtcNowUnixFractionalSeconds < (_skullsRefreshTime + _refreshTime))
                cachedResults = _skullsResults;
            else if (type == LeaderboardRankingType.monthly &&
                HeroTime.UtcNowUnixFractionalSeconds < (_monthlyRefreshTime + _refreshTime))
                cachedResults = _monthlyRanking;

            if (cachedResults != null)
            {
                DebugLog.Info("Leaderboard of type {0} was retrieved fromc cache!", type);
            }

            return cachedResults;
        }

        private void ShowRanking(RankingResults rankingResults)
        {
            if (rankingResults != null)
            {
                var ranking = rankingResults.ranking;
				// Passes the top entries, the player's own entry, the player details, the battle
				// count and the player's rankingPoints resource to the view.
				_view.Show(ranking.top, ranking.you, rankingResults.playerDetails, rankingResults.battleCount, _presenter.GetPlayerResource("rankingPoints"));
            }
            else
            {
				// Null results, which come from a failed request, show the error state.
				_view.WarlordsTab.Show(WarlordsTabState.error);
            }
        }

		/// <summary>
		/// Four outcomes: null results show the empty board with false; an active season with no
		/// user state or zero points shows the empty board with true; an active season with points
		/// shows the full board with false and scrolls with false; an inactive season shows the
		/// full board with true and scrolls with true.
		/// </summary>
		private void ShowLeaderboard(MonthlyRankings rankingResults, ParsedLeaderboardConfig config){
            ParsedIndividualLeaderboardConfig livingIndividualConfig = _presenter.LeaderboardsCtrl.GetGlobalLeaderboard();
            if(rankingResults != null){
                ParsedSeasonConfig season = config.GetCurrentSeasonForLeaderboard(livingIndividualConfig);

                ParsedSeasonState state = _presenter.LeaderboardsCtrl.CurrentUserSeasonState();
                if(season.IsSeasonActive()){
                    if(state == null){
                        // if there's no data, just show empty leaderboard
                        _view.ShowEmptyLeaderboards(livingIndividualConfig, config, true);
                    }else{
                        if(state.points.stock == 0){
                            _view.ShowEmptyLeaderboards(livingIndividualConfig, config, true);
                        }else{
                            _view.Show(rankingResults, livingIndividualConfig, config, state, _presenter.LeaderboardsCtrl.GetPlayerName(), false);
							_view.ScrollListAtStart(false);
                        }
                    }
                }else{
                    _view.Show(rankingResults, livingIndividualConfig, config, state, _presenter.LeaderboardsCtrl.GetPlayerName(), true);
					_view.ScrollListAtStart(true);
                }
            }else{
                _view.ShowEmptyLeaderboards(livingIndividualConfig, config, false);
            }
		}

		public void OnClose()
		{
			// Raised by the view's OnClose event, which is wired in CreateViewIfNull.
			_executor.CloseState();
		}

		private bool CreateViewIfNull()
		{
		    // Returns true only when a new view was built.
		    if (_view != null)
                return false;

            GameObject view = UnityEngine.Object.Instantiate(ResourcesManager.Instance.Load(LoadingConstants.LEADERBOARD_PANEL)) as GameObject;
            // Parented to the root panel without keeping its world position, and left inactive
            // until its hook is shown.
            view.transform.SetParent(UiUtils.RootPanel.transform, false);
            view.SetActive(false);
		    _view = view.GetComponent<LeaderboardScreenView>();

            // The refresh callback and the close handler are wired once for each new view, so
            // reusing an existing view never adds duplicate handlers.
            _view.Init(_uiFactory, RefreshRanking, _popupFactory, _presenter);
		    _view.OnClose += OnClose;
		    return true;
		}
        public void Dispose()
        {
        }
    }
}
