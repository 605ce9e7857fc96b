namespace HeroUI.Presenter.Objects
{
	/// <summary>
	/// A stat made of two texts shown together (a regiment's rank and class).
	/// </summary>
	public class DualStringStatPresenter : StatPresenter
	{
		/// <summary>
		/// Joins the two texts with one space, e.g. "Veteran" and "Archer" give "Veteran Archer".
		/// The value is always 0 and the icon comes from the stat type.
		/// </summary>
		public DualStringStatPresenter(StatType type, string first, string second)
			: base(type, 0, first + " " + second, NamingConventions.Assets.StatsIcon(type))
		{
		}
	}
}
