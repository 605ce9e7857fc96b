/*
 * Implements a one-time passive. On the first hit that leaves the owner alive at or below
 * ActivateIfBelowHP as a fraction of original HP, it adds a BloodFrenzy damage modifier and emits
 * an activation event if a dispatcher exists. Nothing here clears activated, so it fires at most
 * once per instance.
 */
using Newtonsoft.Json;
using BattleLogic.Abilities;

using BattleLogic;
using BattleLogic.Actions;
using BattleLogic.Coordinates;
using BattleLogic.Tiles;
using BattleLogic.Units;
using BattleLogic.StatsModifiers;

public class BloodFrenzyAbility: IAbility, IPassiveAbility
{
	private BaseUnit owner;
	private bool activated = false;
	public double ActivateIfBelowHP;
	public double DamageBonus;

	public BloodFrenzyAbility(BaseUnit unit, double activateIfBelowHP, double damageBonus)
	{
		owner = unit;
		ActivateIfBelowHP = activateIfBelowHP;
		DamageBonus = damageBonus;

		owner.OnHitEventHandler.AddAction(GotHitSideEffect);
	}

    public bool IsActive
    {
        get { return activated; }
    }

	void GotHitSideEffect(BaseUnit attacker)
	{
        // Casting both HP values to double avoids integer division. For example, 30 of 100 HP with
        // a threshold of 0.3 gives 0.3 <= 0.3, so the frenzy activates; a dead owner never
        // activates.
        if (activated == false && !owner.DamageSystem.IsDead() && (double)owner.DamageSystem.HP() / (double)owner.DamageSystem.OriginalHP <= ActivateIfBelowHP)
        {
			activated = true;
            if (owner.EventDispatcher != null)
            {
                owner.EventDispatcher.EmitEvent(new BloodFrenzyActivatedEvent(owner));
            }
			owner.AddDamageBonus(new BloodFrenzyDamageModifier(owner, DamageBonus));
        }
    }
}
