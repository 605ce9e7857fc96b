using System;
using BattleLogic.Actions;
using BattleLogic.Units;
using BattleLogic.Tiles;
using BattleLogic.Abilities;
using HeroLinq;

namespace BattleLogic.Abilities
{
	[Serializable]
	public class AbilityAction : YieldAction
    {
        public SingleUseAbility Ability { get; private set; }
        public ITile Target { get; private set; }
        public SequenceAction Action { get; private set; }

        public AbilityAction(BaseUnit unit, ITile target, SingleUseAbility ability, SequenceAction action):base(unit)
        {
            Ability = ability;
            Target = target;
            Action = action;
        }

        public override void Apply(HeroBattleState state)
		{
			if (Ability.Owner.EventDispatcher != null)
			{
				Ability.Owner.EventDispatcher.StartBatching();
			}
			base.Apply(state);
			Action.Apply(state);
			Ability.Use();

			Ability.EmitEvent();
        }

		public override PlayerAction CopyFrom (HeroBattleState battle)
		{
			var copy = Action.CopyFrom(battle) as SequenceAction;
			var unit = ContentFrom(battle, copy.Source.CurrentTile) as BaseUnit;
			var usingAbility = unit.Abilities.First(abilityIter => (abilityIter.GetType() == Ability.GetType())) as SingleUseAbility;
			return new AbilityAction(unit, Target, usingAbility, copy);
		}

		public override string ToString ()
		{
			return string.Format ("[Ability Action={0}]", Action);
		}

    }
}
