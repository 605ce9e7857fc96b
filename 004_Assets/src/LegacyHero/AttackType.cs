/*
 * Splits attacks into physical and magical kinds.
 */
namespace LegacyHero
{
	public enum AttackType
	{
		Physical,
		Magical
	}
}
