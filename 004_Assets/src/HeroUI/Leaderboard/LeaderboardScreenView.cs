/*
 * Drives a leaderboard screen that supplies rows to scroll tables in one of two modes: a flat
 * all-time ranking array, or a monthly season list that mixes bracket divider rows with player
 * rows. Init must run first: it stores the ranking-request callback, builds the fixed own-player
 * cell, and wires the tab and season/all-time buttons so that each click updates SelectedTab or
 * SeasonState and calls the callback. Results come back through the two Show overloads or
 * ShowEmptyLeaderboards. These set the mode flag, fill the backing row data and reload the tables.
 * GetNumCells, GetHeightForCellAtIndex and GetCellAtIndex then read that same state, while
 * WarlordsTab panels are switched alongside to show fetching, running, empty, closed or error.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Alsanor.Foundation.Json;

using HeroUI.Leaderboard;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;

namespace HeroUI.Leaderboard
{

	/// <summary>
	/// Serves as the cell source for ScrollTableView and SubsetScrollTableView;
	/// _isMonthlyLeaderboards decides whether rows come from _monthlyRankingCellData or from
	/// _rankingData.
	/// </summary>
	public class LeaderboardScreenView : AUITableViewCellSource
	{

		/// <summary>
		/// Serializable so the Tabs array can be filled in the Inspector; Active and Inactive are
		/// swapped when the tab's selection changes.
		/// </summary>
		[Serializable]
		public class LeaderboardTabButton
		{
			public HeroUI.Widgets.NetworkOperationUIButton Button;
			public UISprite ButtonSprite;
			public GameObject Active;
			public GameObject Inactive;
		}

		public const string SEASON_LOCALE = "leaderboards_button_seasons";
		public const string ALLTIME_LOCALE = "leaderboards_button_alltime";
		public const string SEASON_SPRITE = "icon_leaderboard_season";
		public const string ALLTIME_SPRITE = "icon_leaderboard_alltime";
		public const string ENDS_IN_LOCALE = "leaderboards_endsin";
		public const string CLOSED_LOCALE = "leaderboards_closed_title";
		public const string LOCAL_GLOBAL_SPRITE_SELECTED = "button_blue";
		public const string LOCAL_GLOBAL_SPRITE = "button_grey";
		public const string TAB_SELECTED = "tab_selected";
		public const string TAB_UNSELECTED = "tab_unselected";
		public const string TAB_INACTIVE = "tab_inactive";
		public const int TOP_INDEX = 0;
		public const int BOTTOM_INDEX = 1;
		/// <summary>
		/// Cap on player rows listed under the rank bracket while a season is shown as closed.
		/// </summary>
		public const int TOP_PLAYERS = 10;

		public ScreenViewAggregate ScreenViewHook;
		public UIScrollTableView ScrollTableView;
		public UIScrollTableView SubsetScrollTableView;
		public PlayerRankingTableCell RankingCellPrefab;
		public PlayerRankingTableCell LeaderboardBracketCellPrefab;
		public UIWidget PlayerRankingPosition;
		public Action OnClose;
		public UITweener BuildUpTween;
		public UITweener BuildDownTween;
		public GameObject PlayerProfile;

		public GameObject SpinnerSprite;
		public UITable TabTable;
		public UISprite TabBackground;

		public GameObject TabsContainer;
		/// <summary>
		/// The array position of each tab is cast to LeaderboardRankingType on click, so the order
		/// must match the enum values.
		/// </summary>
		public LeaderboardTabButton[] Tabs;

		public UIButton SeasonsButton;

		public LeaderboardRankingType SelectedTab { get; set; }

		public Season SeasonState { get; set; }

		public UILabel SeasonsLabel;
		public UISprite SeasonsSprite;

		public UILabel YourTrophiesLabel;
		public UILabel YourBracketLabel;
		public UISprite YourBracketSprite;

		public UILabel EnterSeasonName;
		public GameObject TimerWidget;
		public TimerWidget SeasonTimer;
		public TimerWidget SeasonStartTimer;

		public LocalizedLabel TimerLabel;
		public LocalizedLabel SeasonName;

		public LeaderboardWarlordsTabView WarlordsTab;

		/// <summary>
		/// Ranking type last sent to the request callback by SwitchSeasonState: monthly in season
		/// mode, otherwise the selected tab.
		/// </summary>
		public LeaderboardRankingType AllTimeLeaderboardState { get; private set; }
		private LeaderboardInformationView infoScreenView;

		private string _userId;
		/// <summary>
		/// Index into _monthlyRankingCellData of the player's own row, used by ScrollToPlayer in
		/// monthly mode.
		/// </summary>
		private int _monthlyLeaderboardSelfPosition;
		private bool _isMonthlyLeaderboards;
		private PlayerRanking _ownRanking;
		private PlayerRanking[] _rankingData;
		private IUnityResourceInstantiator _instantiator;
		private PlayerRankingTableCell _ownPlayerRankingCell;
		private List<MonthlyRankingCellContainer> _monthlyRankingCellData = new List<MonthlyRankingCellContainer>();
		
		private Action<LeaderboardRankingType> _requestRanking;
		/// <summary>
		/// Highest bracket reached by the player; bracket rows whose id is below it are drawn as
		/// passed.
		/// </summary>
		private int reachedBracket;
		private IPopupFactory popupFactory;
		private IViewPresenter viewPresenter;
		/// <summary>
		/// Reward previews keyed by bracket name, taken from the last monthly Show and read when a
		/// bracket chest is tapped.
		/// </summary>
		private Dictionary<string, List<ParsedRewardPreview>> cachedBracketRewardPreview;

		/// <summary>
		/// Clears the row list and drops the references the view holds.
		/// </summary>
		protected void OnDestroy()
		{
			_monthlyRankingCellData.Clear();

			_ownRanking = null;
			_rankingData = null;
			_instantiator = null;
			_ownPlayerRankingCell = null;
			_userId = null;
		}

		/// <summary>
		/// Must run before any Show call, because the cell factories and the own-player cell depend
		/// on the instantiator and the user id stored here.
		/// </summary>
		public void Init (IUnityResourceInstantiator instantiator, Action<LeaderboardRankingType> requestRanking,
			IPopupFactory popupFactory, IViewPresenter presenter)
		{
			this.popupFactory = popupFactory;
			this.viewPresenter = presenter;
			this._userId = IdentityPreferences.GetIdentity("userId");
			this._instantiator = instantiator;
			this._requestRanking = requestRanking;
			InitOwnPlayerCell();

			AllTimeLeaderboardState = LeaderboardRankingType.trophies;
			// The spinner must be handed over before any WarlordsTab.Show call, since Show toggles
			// it, including the fetching call at the end of this method.
			WarlordsTab.Spinner = SpinnerSprite;

			for (int i = 0; i < Tabs.Length; i++)
			{
				LeaderboardTabButton tab = Tabs[i];
				if (tab != null)
				{
					// Copies the loop index so each closure keeps its own tab index; a C# for-loop
					// variable is shared, so the closures would otherwise all see Tabs.Length.
					int currentIndex = i;
					// Leaves the button with no tween target, so the tab's look comes only from
					// the sprite and Active/Inactive swaps below.
					tab.Button.tweenTarget = null;
					tab.Button.onClick.Add(new EventDelegate(() =>
					{
						for (int j = 0; j < Tabs.Length; j++)
						{
							bool isSelected = j == currentIndex;
							if (isSelected)
							{
								SelectedTab = (LeaderboardRankingType)currentIndex;
							}

							LeaderboardTabButton tabButton = Tabs[j];
							if (tabButton.ButtonSprite != null)
							{
								if (isSelected)
								{
									tabButton.ButtonSprite.spriteName = TAB_SELECTED;
									tabButton.Active.SetActive(true);
									tabButton.Inactive.SetActive(false);
								}
								else
								{
									tabButton.ButtonSprite.spriteName = TAB_UNSELECTED;
									tabButton.Active.SetActive(false);
									tabButton.Inactive.SetActive(true);
								}
							}
						}

						// Requests the ranking for the clicked tab; an index matching none of
						// these four types requests nothing here.
						if (currentIndex == (int)LeaderboardRankingType.trophies)
						{
							AllTimeLeaderboardState = LeaderboardRankingType.trophies;
							requestRanking(LeaderboardRankingType.trophies);
							DebugLog.Info("requestRanking trophies");
						}
						else if (currentIndex == (int)LeaderboardRankingType.medals)
						{
							AllTimeLeaderboardState = LeaderboardRankingType.medals;
							requestRanking(LeaderboardRankingType.medals);
							DebugLog.Info("requestRanking medals");
						}
						else if (currentIndex == (int)LeaderboardRankingType.armyScore)
						{
							AllTimeLeaderboardState = LeaderboardRankingType.armyScore;
							requestRanking(LeaderboardRankingType.armyScore);
							DebugLog.Info("requestRanking armyscore");
						}
						else if (currentIndex == (int)LeaderboardRankingType.skulls)
						{
							AllTimeLeaderboardState = LeaderboardRankingType.skulls;
							requestRanking(LeaderboardRankingType.skulls);
							DebugLog.Info("requestRanking skulls");
						}
						// Requests a second time: in all-time mode, clicking tab 1 (medals) calls
						// requestRanking(medals) above and then again through SwitchSeasonState;
						// in season mode this second call asks for monthly.
						SwitchSeasonState(SeasonState);
					}));
				}
			}
			// The defaults are set without sending a request; the screen stays in the fetching
			// state until a Show call arrives.
			SelectedTab = LeaderboardRankingType.trophies;
			SeasonState = Season.season;
			SeasonsButton.onClick.Add(new EventDelegate(() =>
			{
				// Flips between the two modes, then resizes the tabs, because all-time mode makes
				// the tab container visible.
				Season newState = (SeasonState == Season.season) ? Season.allTime : Season.season;
				SwitchSeasonState(newState);
				AdjustTabHeight();
			}));
			WarlordsTab.Show(WarlordsTabState.fetching);
		}

		/// <summary>
		/// Sets the mode, updates the toggle button and panels, and requests monthly data for
		/// season mode or the selected tab for all-time mode, hiding the tabs in season mode.
		/// </summary>
		public void SwitchSeasonState(Season state)
		{
			SeasonState = state;
			ToggleSeasonAllTimeButton();
			WarlordsTab.ToggleSeasonPanel(SeasonState);
			if (state == Season.season)
			{
				AllTimeLeaderboardState = LeaderboardRankingType.monthly;
				TabsContainer.SetActive(false);
			}
			else
			{
				AllTimeLeaderboardState = SelectedTab;
				TabsContainer.SetActive(true);
			}

			_requestRanking(AllTimeLeaderboardState);
		}

		/// <summary>
		/// Forces season mode, then runs the trophies tab's click handlers, which select trophies,
		/// request trophies and then request monthly through SwitchSeasonState.
		/// </summary>
		public void ResetButtonFlow()
		{
			SeasonState = Season.season;
			EventDelegate.Execute(Tabs[(int)LeaderboardRankingType.trophies].Button.onClick);
		}

		private void ToggleSeasonAllTimeButton()
		{
			// The button offers the other mode: in season mode it shows the all-time text and
			// sprite, and the reverse.
			string text = (SeasonState != Season.season) ? LocalizationManager.GetLocalizedString(SEASON_LOCALE) : LocalizationManager.GetLocalizedString(ALLTIME_LOCALE);
			string sprite = (SeasonState != Season.season) ? SEASON_SPRITE : ALLTIME_SPRITE;

			// If the localized text is empty, both label and sprite keep their previous values.
			if (!String.IsNullOrEmpty(text))
			{
				SeasonsLabel.text = text;
				SeasonsSprite.spriteName = sprite;
			}
		}

		/// <summary>
		/// Instantiates the info prefab under the UI root and shows only the section and title for
		/// the current mode.
		/// </summary>
		public void ShowInfoPopup()
		{
			GameObject leaderboardPrefab = ResourcesManager.Instance.Load(LoadingConstants.LEADERBOARD_INFO_SCREEN) as GameObject;
			LeaderboardInformationView leaderboardInfoScreen = leaderboardPrefab.GetComponent<LeaderboardInformationView>();

			infoScreenView = UiUtils.DuplicateIntoUIRoot<LeaderboardInformationView>(leaderboardInfoScreen);
			infoScreenView.AllTimeInfo.SetActive(SeasonState == Season.allTime);
			infoScreenView.SeasonsInfo.SetActive(SeasonState == Season.season);
			if (SeasonState == Season.allTime)
			{
				infoScreenView.Title.text = LocalizationManager.GetLocalizedString("Leaderboards_AllTime_Title");
			}
			else
			{
				infoScreenView.Title.text = LocalizationManager.GetLocalizedString("Leaderboards_Season_Title");
			}
			infoScreenView.OnCloseButtonClicked = OnCloseInfoPopup;
		}

		private void OnCloseInfoPopup()
		{
			infoScreenView.Close();
		}

		/// <summary>
		/// All-time entry point: stores the ranking array as the row source and fills in a missing
		/// own name from the player state.
		/// </summary>
		public void Show(PlayerRanking[] top5, PlayerRanking YourRanking, ParsedPlayerState player, UserStateParser.ParsedBattleData battleCount, IUserResourcePresenter rankingPoints)
		{
			_isMonthlyLeaderboards = false;

			_rankingData = top5;
			_ownRanking = YourRanking;
			if (_ownRanking != null && String.IsNullOrEmpty(_ownRanking.name))
			{
				_ownRanking.name = player.name;
			}
			// Reloads first, then refreshes the fixed own-player cell, which ShowPlayerProfile
			// fills only in all-time mode.
			ReloadTableViews();
			if (_ownRanking != null)
			{
				ShowPlayerProfile(_ownRanking);
			}

			WarlordsTab.Show(WarlordsTabState.running);
			WarlordsTab.ToggleSeasonPanel(SeasonState);
		}

		/// <summary>
		/// A null config gives the error state, an empty leaderboard the empty state with a
		/// countdown to season end, and anything else the error state; in every case no rows
		/// remain.
		/// </summary>
		public void ShowEmptyLeaderboards(ParsedIndividualLeaderboardConfig leaderboard, ParsedLeaderboardConfig config, bool isLeaderboardEmpty)
		{
			_isMonthlyLeaderboards = true;

			// ShowSeasonLabels below can show the timer again when the season is inactive.
			TimerWidget.SetActive(false);
			if (config == null)
			{
				WarlordsTab.Show(WarlordsTabState.error);
				DebugLog.SilentError("Leaderboard configuration is null, cannot display anything!");
			}
			else if (isLeaderboardEmpty)
			{
				WarlordsTab.Show(WarlordsTabState.empty);
				// Show(empty) must come before SetSeasonEnding, which picks its timer from the
				// tab's current state.
				var season = config.GetCurrentSeasonForLeaderboard(leaderboard);
				WarlordsTab.SetSeasonEnding(season.end);
			}
			else
			{
				WarlordsTab.Show(WarlordsTabState.error);
			}
			
			_monthlyRankingCellData.Clear();
			ShowSeasonLabels(leaderboard, config);
			ReloadTableViews();
		}
		/// <summary>
		/// Monthly entry point that rebuilds the row list: an optional rank bracket header with
		/// ranked players, then, unless closed, each point bracket header with the player's own row
		/// after the first point bracket it qualifies for.
		/// </summary>
		public void Show(MonthlyRankings results, ParsedIndividualLeaderboardConfig config, ParsedLeaderboardConfig configLeaderboard,
			ParsedSeasonState currentRanking, string playerName, bool displayClosed)
		{
			cachedBracketRewardPreview = results.bracketRewardPreview;
			// Stays 0 if the player falls in no bracket; the label and sprite below are still
			// derived from it.
			reachedBracket = 0;
			if (currentRanking != null)
				YourTrophiesLabel.text = currentRanking.points.stock.ToString ();
			_isMonthlyLeaderboards = true;
			if (displayClosed)
			{
				WarlordsTab.Show(WarlordsTabState.closed);
			}
			else
			{
				WarlordsTab.Show(WarlordsTabState.running);
				WarlordsTab.ToggleSeasonPanel(SeasonState);
			}

			ShowSeasonLabels(config, configLeaderboard);

			bool insertedRankings = false;
			_monthlyRankingCellData.Clear();

			// Only the first rank-based bracket gets a header row, followed by every ranked
			// player.
			if (config.rankBasedBrackets.Count > 0)
			{
				_monthlyRankingCellData.Add(new MonthlyRankingCellContainer{
					CellType = PlayerRankingTableCell.CellType.leaderboardBracket,
					IsRankBracket = true,
					BracketData = config.rankBasedBrackets[0],
					IsTopPlayerBrackets = displayClosed
				});

				var rankings = results.rankings;
				if (displayClosed && rankings.Count > 0)
				{
					// While closed the list is cut to the top players, for example 25 rankings
					// become the first 10.
					rankings = results.rankings.GetRange(0, Mathf.Min(TOP_PLAYERS, rankings.Count));
				}
				insertedRankings = AddRanksToCellData(rankings, configLeaderboard, results);
				if (insertedRankings)
				{
					// A player found in the rank list is placed above every point bracket: with 4
					// point brackets reachedBracket becomes 5.
					reachedBracket = 1 + config.pointBasedBrackets.Count;
				}
			}

			// `displayClosed` is true during the time between the successful ending of the current season 
			// and the transition to a new one.
			// During this time, only the top `n` player of that season are displayed.
			if (!displayClosed)
			{
				// Point brackets are added in config order, and the own row follows the first one
				// whose min is at most the player's points, after which insertedRankings blocks
				// more own rows.
				for (var j = 0; j < config.pointBasedBrackets.Count; j++)
				{
					_monthlyRankingCellData.Add(new MonthlyRankingCellContainer()
					{
						CellType = PlayerRankingTableCell.CellType.leaderboardBracket,
						IsRankBracket = false,
						BracketData = config.pointBasedBrackets[j]
					});

					// Not inserted and user is in bracket j
					if (!insertedRankings && currentRanking != null && config.pointBasedBrackets[j].min <= currentRanking.points.stock)
					{
						// Built from the season state because the player is not in the rank list;
						// its Rank is left unset.
						var own = new MonthlyRanking();
						own.points = currentRanking.points.stock;
						own.userId = _userId;
						own.playerName = playerName;
						_monthlyRankingCellData.Add(new MonthlyRankingCellContainer()
						{
							CellType = PlayerRankingTableCell.CellType.leaderboard,
							RankingData = own,
						});
						_monthlyLeaderboardSelfPosition = _monthlyRankingCellData.Count - 1;
						insertedRankings = true;
						if (insertedRankings)
						{
							reachedBracket = System.Math.Max(reachedBracket, config.pointBasedBrackets[j].id);
						}
					}
				}
			}

			// Both label and sprite keys are built from reachedBracket, so 0 needs its own
			// localization and sprite entries.
			YourBracketLabel.text = LocalizationManager.GetLocalizedString (NamingConventions.Localization.Bracket (reachedBracket));
			YourBracketSprite.spriteName = NamingConventions.Assets.LeaderboardBracketSprite (reachedBracket);

			ReloadTableViews();
		}

		/// <summary>
		/// Adds a player row per ranking with a 1-based Rank taken from list position; this writes
		/// into the passed objects. It returns whether the current user appears, and records that
		/// row's index. For example, after one header row, a user in third place gets Rank 3 and
		/// row index 3. A null list adds nothing and returns false.
		/// </summary>
		private bool AddRanksToCellData(List<MonthlyRanking> ranks, ParsedLeaderboardConfig config, MonthlyRankings results)
		{
			bool added = false;
			if (ranks != null)
			{
				for (int index = 0; index < ranks.Count; index++)
				{
					var ranking = ranks[index];
					ranking.Rank = index + 1;
					added = added || ranking.userId == _userId;
					_monthlyRankingCellData.Add(new MonthlyRankingCellContainer()
					{
						CellType = PlayerRankingTableCell.CellType.leaderboard,
						RankingData = ranking,
					});
					if (ranking.userId == _userId)
					{
						_monthlyLeaderboardSelfPosition = _monthlyRankingCellData.Count - 1;
					}
				}
			}
			return added;
		}

		/// <summary>
		/// Fills the season name labels and starts the countdown to season end, or for an inactive
		/// season the countdown to the next season's start; a null config or season only logs.
		/// </summary>
		private void ShowSeasonLabels(ParsedIndividualLeaderboardConfig leaderboard, ParsedLeaderboardConfig config)
		{
			if (config != null)
			{
				var season = config.GetCurrentSeasonForLeaderboard(leaderboard);
				if (season != null)
				{
					if (SeasonName != null)
					{
						SeasonName.text = LocalizationManager.GetLocalizedStringWithFormat("Leaderboard_Season_Not_Running", 
							LocalizationManager.GetLocalizedString(NamingConventions.Localization.Season(season.id)));
					}
					if (EnterSeasonName != null)
					{
						EnterSeasonName.text = LocalizationManager.GetLocalizedString(NamingConventions.Localization.Season(season.id));
					}

					if (SeasonTimer != null)
					{
						DebugLog.Info("Season {0} open? {1}, starts {2}, ends {3}", season.id, season.IsSeasonActive(), season.start, season.end);
						if (season.IsSeasonActive())
						{
							
							TimerLabel.text = LocalizationManager.GetLocalizedString(ENDS_IN_LOCALE);
							SeasonTimer.StopTimer();
							// The lambda is re-evaluated by the timer, so the remaining seconds
							// always follow the current time.
							SeasonTimer.StartTimer(() => season.end - HeroTime.UtcNowUnix);
						}
						else
						{
							TimerWidget.SetActive(true);
							TimerLabel.text = LocalizationManager.GetLocalizedString(CLOSED_LOCALE);
							// Both timers are stopped before one is restarted, so a repeated call
							// does not leave an older countdown running.
							SeasonTimer.StopTimer();
							SeasonStartTimer.StopTimer();
							ParsedSeasonConfig nextSeason = config.GetNextSeasonForLeaderboard(leaderboard);
							if (nextSeason != null)
							{
								// The label is set directly from the remaining seconds before the
								// timer is started.
								SeasonStartTimer.TimerLabel.text = StringUtils.TransformSecondsIntoTimeString(nextSeason.start - HeroTime.UtcNowUnix);
								SeasonStartTimer.StartTimer(() => nextSeason.start - HeroTime.UtcNowUnix);
							}
							else
							{
								SeasonStartTimer.TimerLabel.text = LocalizationManager.GetLocalizedString("leaderboard_no_new_season");
							}
						}
					}
				}
				else
				{
					DebugLog.SilentError("No season data from configuration");
				}
			}
			else
			{
				DebugLog.SilentError("Leaderboard configuration is null");
			}
		}

		/// <summary>
		/// Only tables active in the hierarchy are reloaded; an inactive table is skipped.
		/// </summary>
		private void ReloadTableViews()
		{
			if (ScrollTableView != null && ScrollTableView.gameObject.activeInHierarchy)
				ScrollTableView.Reload(false);
			if (SubsetScrollTableView != null && SubsetScrollTableView.gameObject.activeInHierarchy)
				SubsetScrollTableView.Reload(false);
		}

		/// <summary>
		/// Splits the background height into four tab heights plus 5, for example height 400 gives
		/// 105 per tab, then re-lays out the table.
		/// </summary>
		public void AdjustTabHeight()
		{
			int perTab = TabBackground.height / 4 + 5;
			DebugLog.Info("Leaderboard height is: {0} perTab: {1}", TabBackground.height, perTab);

			for (int i = 0; i < Tabs.Length; i++)
			{
				if (Tabs[i] != null)
				{
					Tabs[i].ButtonSprite.height = perTab;
				}
			}
			TabTable.Reposition();
		}

		/// <summary>
		/// Opens the own profile popup only when an own ranking exists, but always scrolls to the
		/// player.
		/// </summary>
		public void HandleOnTappedPlayer()
		{
			if (_ownRanking != null)
			{
				ScreenServices.Instance.PopupFactory.ShowPlayerProfile(_ownRanking);
			}
			ScrollToPlayer();
		}

		/// <summary>
		/// Monthly mode scrolls to the stored own-row index; all-time mode uses the rank itself as
		/// the row index, and only for ranks 0 to 50.
		/// </summary>
		public void ScrollToPlayer()
		{
			if (_isMonthlyLeaderboards)
			{
				ScrollTableView.ScrollToIndex(_monthlyLeaderboardSelfPosition, false);
			}
			else if (!_isMonthlyLeaderboards
			         && _ownRanking != null
			         && _ownRanking.rank <= 50
			         && _ownRanking.rank >= 0)
			{
				ScrollTableView.ScrollToIndex(_ownRanking.rank, true);
			}
		}

		/// <summary>
		/// Waits two end-of-frame points, one for the rankings and one for the list layout, and
		/// skips scrolling if the view has since been deactivated.
		/// </summary>
		private System.Collections.IEnumerator ScrollListAtStartDelayed(bool closed)
		{
			// Makes sure the rankings are up to date after 
			yield return new WaitForEndOfFrame();

			// To make sure the list has finished processing the data
			yield return new WaitForEndOfFrame();

			// Skip unrequired movement if the window has been already destroyed
			if (gameObject.activeInHierarchy)
			{
				if (closed)
				{
					ScrollToBegining();
				}
				else
				{
					ScrollToPlayer();
				}
			}
		}

		/// <summary>
		/// Closed seasons scroll to the top, open ones to the player's row.
		/// </summary>
		public void ScrollListAtStart(bool closed)
		{
			StartCoroutine(ScrollListAtStartDelayed(closed));
		}

		private void ScrollToBegining()
		{
			if(_isMonthlyLeaderboards)
			{
				SubsetScrollTableView.ScrollToTop(false);
			}
			else
			{
				SubsetScrollTableView.ScrollToTop(false);
			}
		}

		public void ScrollToTopView()
		{
			ScrollTableView.ScrollToTop(true);
		}

		/// <summary>
		/// Fills the fixed own-player cell only in all-time mode and only when that cell was
		/// created in InitOwnPlayerCell.
		/// </summary>
		public void ShowPlayerProfile(PlayerRanking ranking)
		{
			if (!_isMonthlyLeaderboards && ranking != null && _ownPlayerRankingCell != null)
			{
				_ownPlayerRankingCell.ShowRanking(ranking, SelectedTab);
			}
		}

		public void OnClosePressed()
		{
			if (OnClose != null)
				OnClose();
		}

		/// <summary>
		/// The row count follows the active mode; a missing list counts as 0.
		/// </summary>
		public override int GetNumCells()
		{
			int numCells = 0;
			if (_isMonthlyLeaderboards)
			{
				numCells = _monthlyRankingCellData == null ? 0 : _monthlyRankingCellData.Count;
			}
			else if (!_isMonthlyLeaderboards && _rankingData != null)
			{
				numCells = _rankingData.Length;
			}
			return numCells;
		}

		/// <summary>
		/// Bracket rows in monthly mode take the divider prefab height, other rows the ranking
		/// prefab height, and 1 is used if no prefab is set.
		/// </summary>
		public override float GetHeightForCellAtIndex(int index)
		{
			float height = 1;
			if(_isMonthlyLeaderboards && _monthlyRankingCellData != null && _monthlyRankingCellData[index].CellType == PlayerRankingTableCell.CellType.leaderboardBracket)
			{
				height = LeaderboardBracketCellPrefab.Widget.height;
			}
			else if (RankingCellPrefab != null)
			{
				height = RankingCellPrefab.Widget.height;
			}

			return height;
		}

		/// <summary>
		/// Reuses a dequeued cell by identifier or creates one; the user id and chest handler are
		/// attached only when a cell is created, so reused cells keep them. A missing scroll view
		/// or panel, or an index past the data, returns null.
		/// </summary>
		public override IUITableViewCell GetCellAtIndex (UIScrollTableView scrollView, int index)
		{
			PlayerRankingTableCell cell = null;
			if ((scrollView != null) && (scrollView.panel != null))
			{
				if (_isMonthlyLeaderboards && _monthlyRankingCellData != null && index < _monthlyRankingCellData.Count)
				{
					MonthlyRankingCellContainer container = _monthlyRankingCellData[index];
					if (container.CellType == PlayerRankingTableCell.CellType.leaderboard)
					{
						cell = scrollView.DequeueCellWithReuseIdentifier("PlayerRankingTableCell") as PlayerRankingTableCell;
						if (cell == null)
						{
							cell = _instantiator.CreateInstanceFromPath<PlayerRankingTableCell>(LoadingConstants.LEADERBOARD_PLAYER_CELL);
							cell.UserId = _userId;
						}

						if (cell != null)
						{
							cell.ShowLeaderboard(container);
						}
					}
					else
					{
						cell = scrollView.DequeueCellWithReuseIdentifier("LeaderboardBracketTableCell") as PlayerRankingTableCell;
						if (cell == null)
						{
							cell = _instantiator.CreateInstanceFromPath<PlayerRankingTableCell>(LoadingConstants.LEADERBOARD_DIVIDER_CELL);
							cell.OnChestTapped += HandleOnChestTapped;
						}

						if (cell != null)
						{
							cell.ShowBracket(container);
							if (container != null && container.BracketData != null)
							{
								// A bracket is marked passed only when reachedBracket is above its
								// id: with reachedBracket 3, ids 1 and 2 are passed but 3 is not.
								cell.SetPassed( reachedBracket > container.BracketData.id);
							}
						}
					}
				}
				else if (_rankingData != null && index < _rankingData.Length)
				{
					cell = scrollView.DequeueCellWithReuseIdentifier("PlayerRankingTableCell") as PlayerRankingTableCell;
					if (cell == null)
					{
						cell = _instantiator.GetInstance<PlayerRankingTableCell>();
						cell.UserId = _userId;
					}
					// The user's own row prefers the separately stored own ranking over the array
					// entry.
					if (_rankingData[index].userId.Equals(_userId))
					{
						if (_ownRanking != null)
						{
							cell.ShowRanking(_ownRanking, SelectedTab);
						}
						else
						{
							cell.ShowRanking(_rankingData[index], SelectedTab);
						}
					}
					else
					{
						cell.ShowRanking(_rankingData[index], SelectedTab);
					}
				}
			}
			return cell;
		}

		/// <summary>
		/// Does nothing until a monthly Show has cached the previews; an unknown bracket name still
		/// opens the popup with an empty reward list.
		/// </summary>
		private void HandleOnChestTapped(PlayerRankingTableCell cell)
		{
			if (cachedBracketRewardPreview != null)
			{
				int currentBracketId = cell.CurrentBracketId;
				string currentBracketName = cell.CurrentBracketName;

				List<ParsedRewardPreview> rewards = null;
				cachedBracketRewardPreview.TryGetValue(currentBracketName, out rewards);
				List<IRewardPreviewPresenter> newRewardPreviews = new List<IRewardPreviewPresenter>();

				if (rewards != null)
				{
					foreach(ParsedRewardPreview preview in rewards)
					{
						DebugLog.Info ("Adding reward of bracket {0}:{1}", currentBracketName, preview.rewardType);
						newRewardPreviews.Add(viewPresenter.CreateRewardPreview(preview));
					}
				}

				popupFactory.ShowBracketInfoPopup(newRewardPreviews, currentBracketId, () => {});
			}
		}

		/// <summary>
		/// Creates the pinned own-player cell only when PlayerRankingPosition is set, parents it
		/// there, and restyles its labels to stand apart from the list rows.
		/// </summary>
		private void InitOwnPlayerCell()
		{
			if (PlayerRankingPosition != null)
			{
				_ownPlayerRankingCell = _instantiator.GetInstance<PlayerRankingTableCell>();
				_ownPlayerRankingCell.Widget.gameObject.SetActive(true);

				_ownPlayerRankingCell.Widget.gameObject.transform.parent = PlayerRankingPosition.transform;
				// Position and scale are reset after reparenting so the cell sits at the anchor's
				// origin at unit scale.
				_ownPlayerRankingCell.transform.localPosition = new Vector3(0,0,0);
				_ownPlayerRankingCell.transform.localScale = new Vector3(1f, 1f, 1f);

				// Colour given as 0 to 255 channel values divided into Unity's 0 to 1 range.
				Color color = new Color(63f / 255f, 57f / 255f, 52f / 255f);
				_ownPlayerRankingCell.NameLabel.color = color;
				_ownPlayerRankingCell.RankLabel.color = color;
				_ownPlayerRankingCell.Trophies.TrophiesLabel.color = color;

				// if the widget has an outline then set it to an empty style
				_ownPlayerRankingCell.NameLabel.effectStyle = UILabel.Effect.None;
				_ownPlayerRankingCell.RankLabel.effectStyle = UILabel.Effect.None;
				_ownPlayerRankingCell.Trophies.TrophiesLabel.effectStyle = UILabel.Effect.None;
				_ownPlayerRankingCell.Medals.BronzeMedalLabel.effectStyle = UILabel.Effect.None;
				_ownPlayerRankingCell.Medals.SilverMedalLabel.effectStyle = UILabel.Effect.None;
				_ownPlayerRankingCell.Medals.GoldMedalLabel.effectStyle = UILabel.Effect.None;
				_ownPlayerRankingCell.Medals.PlatinumMedalLabel.effectStyle = UILabel.Effect.None;
				_ownPlayerRankingCell.Medals.DiamondMedalLabel.effectStyle = UILabel.Effect.None;
				_ownPlayerRankingCell.Medals.StarMedalLabel.effectStyle = UILabel.Effect.None;
				_ownPlayerRankingCell.ArmyScore.ArmyScoreLabel.effectStyle = UILabel.Effect.None;
				_ownPlayerRankingCell.Skulls.BronzeSkullLabel.effectStyle = UILabel.Effect.None;
				_ownPlayerRankingCell.Skulls.SilverSkullLabel.effectStyle = UILabel.Effect.None;
				_ownPlayerRankingCell.Skulls.GoldSkullLabel.effectStyle = UILabel.Effect.None;

				// The divider sprite is hidden on this single cell.
				_ownPlayerRankingCell.PlayerDividerSprite.gameObject.SetActive(false);
			}
		}
	}

}
