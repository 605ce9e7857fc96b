/*
 * Contract for a battle result screen: load it, show it with the result info, a timer controller
 * and a completion action, and hand it the received rewards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using HeroUI.Rewards;


namespace HeroUI.Rewards {

	public interface IBattleResultScreen {
		void Load();
		void Show(BattleView.BattleResultsInfo info, TimerController timerController, Action OnFinished);
		void OnRewardsReceived(IEnumerable<Reward> rewards);
	}
}
