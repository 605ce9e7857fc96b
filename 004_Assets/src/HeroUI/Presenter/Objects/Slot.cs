/*
 * Equipment slots, with Undefined as the value outside the three real slots.
 */
namespace HeroUI.Presenter.Objects {

	public enum Slot {
		Weapon,
		Armor,
		Banner,

		Undefined
	}

}
