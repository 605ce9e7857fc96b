/*
 * Supplies the icons, name, class, level and description of a regiment for a battle briefing.
 */
namespace HeroUI.Tooltips {

	public interface IBattleBriefingRegimentPresenter {
		string BattleTypeIconName { get; }

		string ClassIcon { get; }
		string Name { get; }
		string ClassName { get; }
		int Level { get; }
		string Description { get; }
	}

}
