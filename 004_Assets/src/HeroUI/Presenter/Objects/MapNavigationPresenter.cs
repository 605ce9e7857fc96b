namespace HeroUI.Presenter.Objects
{
	/// <summary>
	/// The world map button's presenter (the button shows no improvement indicator).
	/// </summary>
	public class MapNavigationPresenter : NavigationPresenter
	{
		/// <summary>
		/// The source is not used. Nothing is registered, so this button's refreshes are never run.
		/// </summary>
		public MapNavigationPresenter(IPresenterSource source)
		{
		}
	}
}
