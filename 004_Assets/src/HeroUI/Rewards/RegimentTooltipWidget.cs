/*
 * Tooltip widget for a regiment reward that holds references to its title, rank and XP labels and
 * to its rank containers. GetRankConfig copies those references into a RankConfig struct so other
 * code can fill them without knowing the widget. Hide, from ITooltip, disposes the widget rather
 * than deactivating it.
 */
using HeroUI.Presenter.Objects;
using HeroUI.Tooltips;
using UnityEngine;

namespace HeroUI.Rewards
{
	/// <summary>
	/// Tooltip widget for the reward screen. Resembles what would be RegimentTooltip.
	/// </summary>
	public class RegimentTooltipWidget : UIWidget<RegimentTooltipWidget>, ITooltip
	{
		public UILabel TitleLabel;
		public UILabel SubtitleLabel;
		public UILabel CurrentRankLabel;
		public UILabel NextRankLabel;
		public UILabel NextRankXpLabel;
		public UILabel RankUpLabel;
		public GameObject NextRank;
		public GameObject RankUp;

		public int HashOfCurrentReward{ get; set; }

		public struct RankConfig
		{
			public UILabel TitleLabel;
			public UILabel SubtitleLabel;
			public UILabel CurrentRankLabel;
			public UILabel NextRankLabel;
			public UILabel NextRankXpLabel;
			public GameObject NextRankContainer;
			public GameObject RankUpContainer;
			public UILabel RankUpLabel;
		}

		#region ITooltip

		public void Hide()
		{
			Dispose ();
		}

		public void SetPosition(Vector3 position)
		{
			transform.position = position;
		}

		#endregion

		public RankConfig GetRankConfig()
		{
			// Copies references only, so writing to the returned labels changes this widget's own
			// labels; NextRank and RankUp become the two container fields.
			return new RankConfig() { 
				TitleLabel = TitleLabel, 
				SubtitleLabel  = SubtitleLabel, 
				CurrentRankLabel = CurrentRankLabel,
				NextRankLabel = NextRankLabel,
				NextRankXpLabel = NextRankXpLabel,
				NextRankContainer = NextRank,
				RankUpContainer = RankUp,
				RankUpLabel = RankUpLabel
			};
		}
	}
}
