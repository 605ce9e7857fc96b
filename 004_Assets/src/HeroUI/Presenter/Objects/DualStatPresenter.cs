namespace HeroUI.Presenter.Objects
{
	/// <summary>
	/// A stat with its limit, shown "current/max" (a regiment's xp).
	/// </summary>
	public class DualStatPresenter : StatPresenter
	{
		/// <summary>
		/// A current value of 40 with a max of 100 shows "40/100", with 40 as the value.
		/// </summary>
		public DualStatPresenter(StatType type, int current, int max)
			: base(type, current, current + "/" + max, NamingConventions.Assets.StatsIcon(type))
		{
		}
	}
}
