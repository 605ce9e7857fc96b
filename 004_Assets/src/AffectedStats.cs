/// <summary>
/// Stats that can be affected, from HP and armor to stack size.
/// </summary>
public enum AffectedStats
{
	HP,
	MovementPoints,
	Armor,
	Damage,
	DamageMin,
	DamageMax,
	Range,
	CriticalMultiplier,
	Resistance,
	AttackRating,
	CriticalChance,
	CriticalBonus,
	Decimate,
	StackSize
}
