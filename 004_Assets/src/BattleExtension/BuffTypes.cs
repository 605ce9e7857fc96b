/*
 * Enumerates buff kinds, with implicit integer values counting up from zero in declared order.
 */
namespace BattleExtension
{
	public enum BuffTypes
	{
		Village,
		Fire,
		Forest,
		Tower,
		Crippled,
		ProtectedFlanks,
		Lock,
		MagicalAura,
		BloodFrenzy
	}
}
