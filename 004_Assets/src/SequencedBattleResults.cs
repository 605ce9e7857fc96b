/*
 * Puts an animated game-over banner in front of an inner result screen. Load copies the inner
 * prefab into the UI root and loads it, so it must run before the other calls. Rewards are
 * forwarded to the inner screen straight away. Show only sets the banner text and an animator flag
 * and stores its arguments. The inner screen appears later, through ShowInnerResultScreen with
 * those stored arguments.
 */
using System;
using System.Collections.Generic;
using BattleExtension;
using BattleLogic;
using BattleView;
using HeroUI.Rewards;
using UnityEngine;

public class SequencedBattleResults : ABattleResultScreen
{

	public ABattleResultScreen InnerBattleResultScreenPrefab;
	public UILabel GameEndedLabel;
	public Animator Animator;

	private ABattleResultScreen battleResults;

	private BattleResultsInfo info;
	private IEnumerable<Reward> rewards;
	private TimerController timerController;
	private Action OnFinish;

	public override void Load()
	{
		battleResults = InnerBattleResultScreenPrefab.DuplicateIntoUIRoot<ABattleResultScreen>();
		battleResults.Load();
	}

	public override void OnRewardsReceived(IEnumerable<Reward> rewards)
	{
		this.rewards = rewards;
		battleResults.OnRewardsReceived(rewards);
	}

	public override void Show(BattleResultsInfo info, TimerController timerController, Action OnFinished)
	{
		var localizationKey = "Game_Ended_Victory";
		// Surrender is checked first, so a surrender shows as defeat even when a human is the
		// winner.
		if (info.GetEndReason() == GameEndReason.Surrender)
		{
			localizationKey = "Game_Ended_Surrender";
			Animator.SetBool("Defeat", true);
		}
		else if (info.GetWinner() is Human)
		{
			localizationKey = "Game_Ended_Victory";
			if (info.GetCrushingVictory())
			{
				localizationKey = "Game_Ended_Crushing_Victory";
				Animator.SetBool("CrushingVictory", true);
			}
			else
			{
				Animator.SetBool("Victory", true);
			}

		}
		else
		{
			localizationKey = "Game_Ended_Lost";
			Animator.SetBool("Defeat", true);
		}

		GameEndedLabel.text = LocalizationManager.GetLocalizedString(localizationKey);

		this.info = info;
		this.timerController = timerController;
		this.OnFinish = OnFinished;
	}

	public void ShowInnerResultScreen()
	{
		battleResults.Show(info, timerController, OnFinish);
	}

	public void HideGameCamera()
	{
		// A culling mask of 0 makes the main camera render no layers.
		Camera.main.cullingMask = 0;
	}
}
