/*
 * Event payload with a regiment presenter, the equipped item presenter and a previous
 * compared-stats presenter.
 */
using HeroUI.Presenter.Objects;

namespace HeroUI {
	public class ItemEquippedEvent {
		public IRegimentPresenter regiment { get; set; }
		public IItemPresenter equippedItem { get; set; }
		public IStatsPresenter prevComparedStats { get; set; }

		public ItemEquippedEvent() {
		}
	}
}
