namespace HeroUI.Presenter.Objects
{
	/// <summary>
	/// A regiment's name as a stat.
	/// </summary>
	public class RegimentNameStatPresenter : StatPresenter
	{
		/// <summary>
		/// The label is localized once, at construction, from the regiment's title key. The stat
		/// value is fixed at 0.
		/// </summary>
		public RegimentNameStatPresenter(StatType type, IRegimentPresenter regiment)
			: base(type, 0, LocalizationManager.GetLocalizedString(regiment.Name), NamingConventions.Assets.StatsIcon(type))
		{
		}
	}
}
