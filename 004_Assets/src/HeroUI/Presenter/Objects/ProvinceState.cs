/*
 * Lists the states of a province, ordered from locked to unlocked.
 */
namespace HeroUI.Presenter.Objects
{
	public enum ProvinceState
	{
		Locked,
		Exploring,
		Discoverable,
		Unlocked
	}
}
