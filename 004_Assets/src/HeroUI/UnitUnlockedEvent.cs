/*
 * Event payload that carries the presenter of the regiment that was unlocked.
 */
using HeroUI.Presenter.Objects;

namespace HeroUI {
	public class UnitUnlockedEvent {
		public IRegimentPresenter unlockedRegiment { get; set; }

		public UnitUnlockedEvent() {

		}
	}
}
