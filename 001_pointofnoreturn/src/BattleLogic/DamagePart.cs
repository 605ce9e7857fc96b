/*
 * Enumerates the damage types and the labelled parts that a damage amount breaks into.
 */
namespace BattleLogic
{
    public enum DamageType
    {
        Physical = 0,
        Magical = 1,
    }
	public enum DamagePartType
	{
		Base,
		Critical,
		Decimate,
		Absorbed,
		Height,
		Capped,
		Other,
	}
}
