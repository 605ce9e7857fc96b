/*
 * Carries no data; its type alone routes calls to the special three-star tooltip overload.
 */
using HeroUI.Presenter.Objects;
using HeroUI.Rewards;

namespace HeroUI.Tooltips
{
	public class Special3StarPresenter : ISpecial3StarPresenter
	{
		public Special3StarPresenter()
		{
		}
	}
}
