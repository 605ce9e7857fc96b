/*
 * Extends the normal briefing with the PvP opponent's name, rank and points, and wires the player
 * info button to open that opponent's profile.
 */
using HeroUI.Presenter.Objects;
using HeroUI.Tooltips;

namespace HeroUI.Widgets
{
	public class PVPBattleBriefingWidget : NormalBattleBriefingWidget
	{
		public UILabel NameLabel;
		public UILabel RankLabel;
		public UILabel PointsLabel;
		public UIButton PvpPlayerInfoButton;

		public PVPBattleBriefingWidget ()
		{
		}

		public override void Show (IMissionPresenter mission, bool showDifficulty)
		{
			base.Show (mission, showDifficulty);
			UpdateOpponentDetails ();

			if (PvpPlayerInfoButton != null && mission != null) {
				// Clearing the handlers first keeps repeated Show calls from stacking handlers;
				// the new handler captures this mission.
				PvpPlayerInfoButton.onClick.RemoveAll(check => true);
				PvpPlayerInfoButton.onClick.Add(new EventDelegate(() => {
					ScreenServices.Instance.PopupFactory.ShowPlayerProfile(mission.EnemyPVPid, mission.EnemyPVPName, mission.EnemyPVPPoints.ToString());
				}));
			}
		}

		public override void Dispose ()
		{
			base.Dispose();
		}

		protected void UpdateOpponentDetails()
		{
			NameLabel.text = Mission.EnemyPVPName;
			// Rank and points are shown as plain ToString output.
			RankLabel.text = Mission.EnemyPVPRank.ToString();
			PointsLabel.text = Mission.EnemyPVPPoints.ToString();
		}


	}
}
