/*
 * Receives the shop item presenters after the in-app products reload.
 */
using HeroUI.Presenter.Objects;
using System.Collections.Generic;

namespace HeroUI.Presenter.Observers {
	public interface IInAppProductsObserver {

		void HandleOnProductsReloaded(IEnumerable<IShopItemPresenter> shopItems);
	}
}
