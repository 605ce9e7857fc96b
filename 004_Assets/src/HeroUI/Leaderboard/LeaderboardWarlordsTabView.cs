/*
 * Shows one of several mutually exclusive status panels for a WarlordsTabState, swaps the season
 * and all-time titles and panels, and starts a season-end countdown. The countdown picks its timer
 * from the state last passed to Show, so Show must come first.
 */
using System;

using UnityEngine;

namespace HeroUI.Leaderboard
{
	public class LeaderboardWarlordsTabView : MonoBehaviour
	{
		public GameObject SeasonEmpty;
		public GameObject SeasonRunning;
		public GameObject NoSeasonAvailable;
		public GameObject ErrorPanel;
		public GameObject AllTimeTitle;
		public GameObject SeasonsTitle;
		public GameObject BottomPanel;
		public GameObject AllTimePanel;
		public GameObject SeasonsPanel;

		public UILabel NoSeasonTitle;
		public TimerWidget EmptySeasonEndingTime;
		public TimerWidget ClosedSeasonEndingTime;

		public WarlordsTabState CurrentState { get; private set; }
		public GameObject Spinner { get; set; }

		/// <summary>
		/// Each panel is active only for its own state, and the bottom panel only while running;
		/// NoSeasonTitle changes only for error and closed and otherwise keeps its earlier text.
		/// </summary>
		public void Show(WarlordsTabState state)
		{
			CurrentState = state;

			SeasonEmpty.SetActive(state == WarlordsTabState.empty);
			SeasonRunning.SetActive(state == WarlordsTabState.running);
			NoSeasonAvailable.SetActive(state == WarlordsTabState.closed);
			ErrorPanel.SetActive(state == WarlordsTabState.error);
			BottomPanel.SetActive(state == WarlordsTabState.running);
			Spinner.SetActive(state == WarlordsTabState.fetching);

			if (state == WarlordsTabState.error)
			{
				NoSeasonTitle.text = LocalizationManager.GetLocalizedString("Error");
			}
			else if(state == WarlordsTabState.closed)
			{
				NoSeasonTitle.text = LocalizationManager.GetLocalizedString("leaderboard_season_not_running");
			}
		}

		/// <summary>
		/// Season and all-time titles and panels are shown exactly as the matching mode.
		/// </summary>
		public void ToggleSeasonPanel(Season seasonState)
		{	
			SeasonsTitle.SetActive(seasonState == Season.season);
			AllTimeTitle.SetActive(seasonState == Season.allTime);

			SeasonsPanel.SetActive(seasonState == Season.season);
			AllTimePanel.SetActive(seasonState == Season.allTime);
		}

		public void SetSeasonEnding(int timeStamp)
		{
			// Re-evaluated on each timer tick, so it yields the seconds left until timeStamp;
			// states other than closed or empty start no timer.
			Func<int> endAction = () => timeStamp - HeroTime.UtcNowUnix;
			if (this.CurrentState == WarlordsTabState.closed)
			{
				ClosedSeasonEndingTime.StartTimer(endAction);
			}
			else if (this.CurrentState == WarlordsTabState.empty)
			{
				EmptySeasonEndingTime.StartTimer(endAction);
			}
		}
	}
}
