/*
 * Is told when a consumable popup closes, with the regiment and whether it levelled up.
 */
using UnityEngine;

namespace HeroUI.Presenter.Observers
{
	public interface IConsumablePopupClosedObserver
	{
		void OnConsumablePopupClosed (HeroUI.Presenter.Objects.IRegimentPresenter regiment, bool didRegimentLevelUp);
	}
}
