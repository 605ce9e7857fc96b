/*
 * Subscribing in the constructor means the heal happens inside the unit's next attack, not in
 * Apply. The callback heals by the damage taken, unsubscribes so only one attack is healed, and
 * keeps a HealEffectEvent. Apply only emits that event, and emits nothing if no attack has
 * happened yet.
 */
using BattleLogic.Units;

namespace BattleLogic.Actions
{
	public class HealAfterAttackAction : YieldAction
    {
		BaseUnit _unit;
		HealEffectEvent _healEffectEvent;

		public HealAfterAttackAction (BaseUnit unit) : base (unit)
        {
			_unit = unit;
			_unit.OnUnitAttacked += UnitAttackedCallback;
		}

		public override void Apply (HeroBattleState state)
        {
			if (_unit.EventDispatcher != null && _healEffectEvent != null)
				_unit.EventDispatcher.EmitEvent (_healEffectEvent);
		}

		private void UnitAttackedCallback (UnitAttackedEvent gameEvent)
        {
			int oldHp, newHp;

			_unit.DamageSystem.Heal (gameEvent.Damage, out oldHp, out newHp);
			_unit.OnUnitAttacked -= UnitAttackedCallback;
			_healEffectEvent = new HealEffectEvent (_unit, oldHp, newHp);
		}

		public override string ToString ()
        {

			return string.Format ("[HealAfterAttackAction: Unit={0}]", _unit);
		}

	}
}
