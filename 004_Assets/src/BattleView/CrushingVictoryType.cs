namespace BattleView
{
	// What a shire's crushing victory asks for: winning within a number of turns, or losing at most some units.
	public enum CrushingVictoryType
	{
		Turns,
		LossLimit
	}
}
