/*
 * Lists the unit stats an effect can target.
 */
namespace BattleExtension.Configuration
{
	public enum NewAffectedStats
	{
		HP,
		Movement,
		Defense,
		Damage,
		DamageMin,
		DamageMax,
		Range,
		DeprecatedCriticalMultiplier,
		Resist,
		Attack,
		/// <summary>
		/// None has value 10 rather than 0, so default(NewAffectedStats) is HP.
		/// </summary>
		None,
		StackSize,
		MaxStackSize,
		CriticalHitBonusDamage,
		CriticalHitChance,
		DecimateBonus,
		LightningJumpChance,
		LightningBonusMin,
		LightningBonusMax,
		/// <summary>
		/// Count has value 19, the number of entries declared before it.
		/// </summary>
		Count
	}
}
