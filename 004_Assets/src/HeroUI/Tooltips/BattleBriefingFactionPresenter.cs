/*
 * Holds the two localization keys that the base manager's faction overload turns into a tooltip
 * title and description.
 */
namespace HeroUI.Tooltips
{
	public class BattleBriefingFactionPresenter : IBattleBriefingFactionPresenter
	{
		public string TitleKey { get; private set; }
		public string DescriptionKey { get; private set; }

		public BattleBriefingFactionPresenter (string titleKey, string descriptionKey)
		{
			TitleKey = titleKey;
			DescriptionKey = descriptionKey;
		}
	}
}
