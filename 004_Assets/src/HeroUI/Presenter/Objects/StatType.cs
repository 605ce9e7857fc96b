/*
 * Identifiers for the stats shown for a regiment, and the keys of the stat widget map in
 * ITrainingSubcategoryUnitScreen. They mix numeric combat values, such as hit points and attack
 * power, with descriptive entries such as name, class type and abilities.
 */
namespace HeroUI.Presenter.Objects {

	public enum StatType {
		Hitpoints,
		AttackRating,
		Armor,
		Resistance,
		MovementRange,
		AttackRange,
		MinAttackPower,
		MaxAttackPower,
		AverageAttackPower,
		AbilitySlots,
		CriticalChance,
		CriticalMultiplier,
		CriticalBonus,
		Decimate,
		Stacksize,
		XPBonus,
		RecoveryBonus,
		ResourceBonus,
		Rank,
		Name,
		ClassType,
		XP,
		DecimateTargets,
		DamageType,
		Abilities,
		CommanderItems,
		StarLevel,
		LightningBonusMinMax,
		LightningJumpChance
	}

}
