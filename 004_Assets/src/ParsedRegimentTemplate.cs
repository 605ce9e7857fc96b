/*
 * Regiment template: base class and range type as strings, starting stats, and a per-level table
 * holding xp plus art frame id and rarity.
 */
using BattleLogic.Units;

public class ParsedRegimentTemplate
{
	public class LevelInfo
	{
		public int level = -1;

		public int xp;

		public string artFrameId;

		public string artFrameRarity;
	}

	public string id;

	public string baseClass;

	public string unitRangeType;

	public ParsedRegimentTemplateStats initialStats;

	public LevelInfo[] levels;
}
