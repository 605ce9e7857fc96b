/*
 * Snapshot regiment presenter built from parsed stateful regiment data. Name, description and
 * class name come from the stateless regiment definition, and the level comes from the stateful
 * data, all fixed at construction.
 */
namespace HeroUI.Tooltips
{
	public class BattleBriefingRegimentSimplePresenter : IBattleBriefingRegimentPresenter
	{
		public string BattleTypeIconName { get; private set; }
		public string ClassIcon { get; private set; }
		public string Name { get; private set; }
		public string ClassName { get; private set; }
		public int Level { get; private set; }
		public string Description { get; private set; }

		public BattleBriefingRegimentSimplePresenter (ParsedStatefulRegiment regimentData, global::Regiment statelessRegiment)
		{
			Name = statelessRegiment._I18nTitle;
			Description = statelessRegiment._I18nDesc;
			ClassName = NamingConventions.Localization.UnitTypePlural(statelessRegiment.unitType);
			Level = regimentData.level;
		}
	}
}
