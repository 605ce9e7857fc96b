/*
 * States of a regiment, including placeholders for known and unknown regiments.
 */
namespace HeroUI.Presenter.Objects
{

	public enum RegimentState
	{
		Active,
		Recovering,
		Locked,
		KnownRegimentPlaceholder,
		UnknownRegimentPlaceholder
	}

}
