/*
 * Carries XP, progress fractions, a level-up flag, the resulting level and frame sprite and rarity
 * before and after a change, as plain settable properties.
 */
namespace HeroUI.Presenter.Objects
{
	public struct LevelProgress
	{
		public int XpBefore { get; set; }
		public int XpAfter { get; set; }
		public int XpForNextLevel { get; set; }
		public float ProgressBefore { get; set; }
		public float ProgressAfter { get; set; }
		public bool IsLevelUP { get; set; }
		public int LevelAfter { get; set; }
		public string FrameRarityAfter { get; set; }
		public string FrameSpriteNameAfter { get; set; }
	}
}
