/*
 * A results popup for expeditions, built on the battle results screen. It reports the expedition
 * as the rank-up XP source and the tracking source, and uses the expedition id as the reward
 * category. It implements IPopup so popup handling can check whether it is visible and close it.
 */
using HeroUI.Presenter.Objects;

namespace HeroUI.Widgets {
	public class ExpeditionRewardsWidget : HeroUI.Rewards.BattleResults, IPopup {
		public IExpeditionPresenter Expedition { get; set; }

		protected override Hero.Tracking.RankUpXPSource RankupSource() {
			return Hero.Tracking.RankUpXPSource.expedition;
		}

		protected override string GetSource() {
			return "Expedition";
		}

		protected override string GetCategory(Reward reward) {
            // When no expedition has been assigned, it falls back to the same literal that
            // GetSource returns.
            return Expedition != null ? Expedition.Id : "Expedition";
        }

		public void SetTitle() {
			// Forces the victory layout. The win and lose labels get the same title, so whichever
			// label shows reads as the expedition title.
			isVictory = true;

			VictoryWidget.gameObject.SetActive(true);
			DefeatWidget.gameObject.SetActive(false);
     
			Victory.gameObject.SetActive(true);

			LabelWin.text = LocalizationManager.GetLocalizedString("Expedition_Rewards_Title");
			LabelLose.text = LocalizationManager.GetLocalizedString("Expedition_Rewards_Title");
		}

		public override void OnConfirm() {
			Close();
		}

		#region IPopup

		public bool IsShown {
			get {
				// The this != null check uses Unity's overloaded equality, so a destroyed
				// component reports not shown instead of throwing.
				return this != null && gameObject != null && gameObject.activeInHierarchy;
			}
		}

		/// <summary>
		/// The back button cannot close the popup while the base class reports an animation in
		/// progress.
		/// </summary>
		public bool CanCloseWithBackButton { get { return !IsAnimating; } }

		void IPopup.Close() {
			Close();
		}

		#endregion
	}
}
