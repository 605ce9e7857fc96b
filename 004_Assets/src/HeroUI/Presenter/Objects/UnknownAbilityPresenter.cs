namespace HeroUI.Presenter.Objects
{
	/// <summary>
	/// Placeholder for an ability of a regiment that is not known yet (fills the empty ability slots of a coming-soon regiment).
	/// </summary>
	public class UnknownAbilityPresenter : IAbilityPresenter
	{
		/// <summary>
		/// This id also keys the localized title and description.
		/// </summary>
		public string Id { get { return "Unknown"; } }

		public string Icon { get { return "Generic_Icon_Other"; } }

		public string Name { get { return NamingConventions.Localization.AbilityTitle(Id); } }

		public string Description { get { return NamingConventions.Localization.AbilityDescription(Id); } }

		/// <summary>
		/// Always locked, so the placeholder is never shown as owned.
		/// </summary>
		public bool IsLocked { get { return true; } }
	}
}
