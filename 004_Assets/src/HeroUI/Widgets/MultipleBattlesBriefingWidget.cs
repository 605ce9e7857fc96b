/*
 * Extends the normal battle briefing for a mission that is one of several in a shire. After the
 * base Show fills the shared briefing, it builds one progress marker per mission in the shire and
 * a row of liberation rewards led by an arrow. It then stretches a connector sprite from the first
 * marker to the arrow. Rewards get their own tooltip manager, built in Init on the base class's
 * tooltip pool, so Init must run before Show. Each rebuild disposes the markers and rewards made
 * before, and Dispose releases them along with that tooltip manager.
 */
using System.Collections.Generic;
using HeroLinq;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Tooltips;

namespace HeroUI.Widgets
{
	public class MultipleBattlesBriefingWidget : NormalBattleBriefingWidget
	{

		private List<MultipleBattlesProgressWidget> progressIndicators = new List<MultipleBattlesProgressWidget>();
		private List<IUIWidget> liberationRewards = new List<IUIWidget>();
		public UITable progressIndicatorTable;
		public UITable shireRewardsTable;
		public UISprite Connector;

		private ArrowWidget arrowWidget;
		protected ITooltipManager liberationRewardTooltipManager;
		public override void Init (IViewPresenter viewPresenter, IUnityResourceInstantiator uiFactory, IUIExecutor uiExecutor, TimerController timerController, HeroUI.Presenter.Objects.INetworkStatusPresenter networkStatus)
		{
			base.Init (viewPresenter, uiFactory, uiExecutor, timerController, networkStatus);
			// Shares the pool created in base.Init, which is why base.Init is called first.
			liberationRewardTooltipManager = new BattleBriefingLiberationRewardTooltipManager (uiFactory, tooltipPool);
		}
		public override void Show (IMissionPresenter mission, bool showDifficulty)
		{
			base.Show (mission, showDifficulty);

			// Indicators must be built before rewards, because the connector's left anchor is
			// taken from the first indicator.
			UpdateProgressIndicators ();
			UpdateShireLiberationRewards ();
		}

		public override void Dispose ()
		{
			base.Dispose ();
			DisposeIndicators ();
			DisposeLiberationRewards ();
			liberationRewardTooltipManager.Destroy ();

		}

		private void UpdateProgressIndicators ()
		{
			DisposeIndicators ();
			// Positions are 1-based: with MissionIndexInShire 2 of 4, marker 1 is Finished, 2 is
			// Current, and 3 and 4 are Unfinished.
			for (int i = 1; i <= Mission.MissionAmountInShire; i++) {
				MultipleBattlesProgressWidget indicator = uiFactory.GetInstance<MultipleBattlesProgressWidget> (progressIndicatorTable.transform);
				progressIndicators.Add (indicator);

				if (Mission.MissionIndexInShire == i) {
					indicator.SetState (MultipleBattlesProgressWidget.State.Current);
				} else if (Mission.MissionIndexInShire > i) {
					indicator.SetState (MultipleBattlesProgressWidget.State.Finished);
				} else {
					indicator.SetState (MultipleBattlesProgressWidget.State.Unfinished);
				}

				var progressText = LocalizationManager.GetLocalizedStringWithFormat ("WorldMap_BattleBriefing_MissionProgressIndicator", i);
				indicator.SetText (progressText);
			}
			progressIndicatorTable.Reposition ();
		}

		private void DisposeIndicators ()
		{
			if (progressIndicators.Count != 0) {
				foreach (MultipleBattlesProgressWidget indicator in progressIndicators) {
					indicator.Dispose ();
				}
				progressIndicators.Clear ();
			}
		}

		private void UpdateShireLiberationRewards ()
		{
			DisposeLiberationRewards ();

			if (arrowWidget != null) {
				arrowWidget.Dispose ();
			}

			arrowWidget = uiFactory.GetInstance<ArrowWidget> (shireRewardsTable.transform);
			// The arrow keeps full scale, while each reward below is shrunk to 0.8 in x and y.
			arrowWidget.transform.localScale = new UnityEngine.Vector3 (1f, 1f, 1f);

			foreach (var reward in Mission.Rewards) {
				RewardWidget rewardWidget = uiFactory.GetInstance<RewardWidget> (shireRewardsTable.transform);

				rewardWidget.ShowReward (uiFactory, liberationRewardTooltipManager, reward, false);
				rewardWidget.Show ();

				rewardWidget.transform.localScale = new UnityEngine.Vector3 (0.8f, 0.8f, 1f);

				liberationRewards.Add (rewardWidget);
			}

			//reposition rewards
			shireRewardsTable.Reposition ();

			//move the connector
			Connector.leftAnchor.target = progressIndicators.First ().transform;
			Connector.rightAnchor.target = arrowWidget.transform;
		}

		private void DisposeLiberationRewards ()
		{
			foreach (var reward in liberationRewards) {
				reward.Dispose ();
			}
			liberationRewards.Clear ();
		}

	}
}
