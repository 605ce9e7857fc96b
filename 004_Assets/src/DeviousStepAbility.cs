/*
 * Gives a unit a damage modifier during the opponent's turns. Each turn change that makes another
 * player current re-adds the modifier and refills a hit budget. The modifier comes off after that
 * many hits, or when the owner's player becomes current again.
 */
using System;
using BattleLogic;
using BattleLogic.Abilities;
using BattleLogic.Units;

public class DeviousStepAbility: IAbility, IPassiveAbility
{
	BaseUnit unit;
	HeroBattleState state;
	IDamagePartModifier modifier;
	int numAffectedAttacksPerTurn;
	int turnsLeft;

	public double DamageReductionFactor;

	public DeviousStepAbility(BaseUnit unit, HeroBattleState state, double damageReductionFactor, int numAffectedAttacksPerTurn)
	{
		this.state = state;
		this.unit = unit;
		this.numAffectedAttacksPerTurn = numAffectedAttacksPerTurn;
		DamageReductionFactor = damageReductionFactor;

		modifier = new DeviousStepDamageModifier(unit, damageReductionFactor);
		state.OnTurnChangedEventHandler.AddAction(OnTurnChanged);
		unit.OnRemoveFromBoardEventHandler.AddAction(OnRemovedUnit);
		unit.OnHitEventHandler.AddAction(OnHit);

		// Run once at construction so the modifier matches the turn already in progress.
		OnTurnChanged(state);
	}

	void OnTurnChanged(HeroBattleState state)
	{
		if (state.CurrentPlayer () != unit.Owner) 
		{
			this.turnsLeft = numAffectedAttacksPerTurn;
			this.unit.AddDamageBonus (this.modifier);
		} 
		else 
		{
			this.unit.RemoveDamageBonus (this.modifier);
		}
	}

	void OnRemovedUnit(BaseUnit unit)
	{
		// Only the turn-change subscription is dropped here; the hit handler stays attached to the
		// unit.
		state.OnTurnChangedEventHandler.RemoveAction(OnTurnChanged);
	}

	void OnHit(BaseUnit attacker)
	{
		// With a budget of 2, the first hit leaves 1 and the second reaches 0 and removes the
		// modifier. Later hits go negative, clamp to 0 and call removal again.
		if (Math.Max(0, --this.turnsLeft) == 0) 
		{
			this.unit.RemoveDamageBonus (this.modifier);
		}
	}
}
