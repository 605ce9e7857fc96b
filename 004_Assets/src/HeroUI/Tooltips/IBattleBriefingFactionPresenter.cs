/*
 * Supplies the title and description keys for a faction in a battle briefing.
 */
namespace HeroUI.Tooltips {

	public interface IBattleBriefingFactionPresenter {
		string TitleKey { get; }
		string DescriptionKey { get; }
	}

}
