/*
 * Combat stat block for a regiment. CopyFrom overwrites every field of this instance from another
 * one, so an existing object can be refilled in place, while toNewParsedStats builds a separate
 * NewParsedStats that carries only part of the fields.
 */
using BattleExtension.Configuration;
using BattleLogic.Units;

public class ParsedRegimentTemplateStats
{
	public int abilitySlots;

	public int hp;

	public int armor;

	public int move;

	public int range;

	public int minA;

	public int maxA;

	public int criticalMultiplier;

	public double criticalChance;

	public int criticalBonus;

	public int resistance;

	public int attackRating;

	public int stackSize;

	public double decimate;

	public double lighthningJumpChance;

	public int lightningBonusMin;

	public int lightningBonusMax;

	public MovementType movementType;

	/// <summary>
	/// Copies all eighteen fields one by one; a new field needs its own line here or copies will
	/// keep the old value. A null argument throws on the first read, before any field changes.
	/// </summary>
	public void CopyFrom(ParsedRegimentTemplateStats copyFrom)
	{
		abilitySlots = copyFrom.abilitySlots;
		hp = copyFrom.hp;
		armor = copyFrom.armor;
		move = copyFrom.move;
		range = copyFrom.range;
		minA = copyFrom.minA;
		maxA = copyFrom.maxA;
		criticalMultiplier = copyFrom.criticalMultiplier;
		criticalChance = copyFrom.criticalChance;
		criticalBonus = copyFrom.criticalBonus;
		resistance = copyFrom.resistance;
		attackRating = copyFrom.attackRating;
		stackSize = copyFrom.stackSize;
		decimate = copyFrom.decimate;
		lighthningJumpChance = copyFrom.lighthningJumpChance;
		lightningBonusMin = copyFrom.lightningBonusMin;
		lightningBonusMax = copyFrom.lightningBonusMax;
		movementType = copyFrom.movementType;
	}

	/// <summary>
	/// Sets twelve fields on the result; abilitySlots, criticalMultiplier, the three lightning
	/// fields and movementType are not carried over.
	/// </summary>
	public NewParsedStats toNewParsedStats()
	{
		NewParsedStats newParsedStats = new NewParsedStats();
		newParsedStats.hp = hp;
		newParsedStats.armor = armor;
		newParsedStats.move = move;
		newParsedStats.range = range;
		newParsedStats.minA = minA;
		newParsedStats.maxA = maxA;
		newParsedStats.criticalChance = criticalChance;
		newParsedStats.criticalBonus = criticalBonus;
		newParsedStats.resistance = resistance;
		newParsedStats.attackRating = attackRating;
		newParsedStats.stackSize = stackSize;
		newParsedStats.decimate = decimate;
		return newParsedStats;
	}
}
