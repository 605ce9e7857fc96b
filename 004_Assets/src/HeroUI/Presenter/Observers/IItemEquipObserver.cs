/*
 * Receives a parameterless notification that an item was equipped.
 */
namespace HeroUI.Presenter.Observers {

	public interface IItemEquipObserver {
		void OnItemEquip();
	}

}
