/*
 * Wraps an ability's sequence of actions into one action. Applying it starts event batching on the
 * owner's dispatcher when there is one, then runs the base action and the sequence. After that it
 * spends a use of an active ability and lets the ability emit its summary event.
 */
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
        public IEventAwareAbilty Ability { get; private set; }
        public ITile Target { get; private set; }
        public SequenceAction Action { get; private set; }

        public AbilityAction(BaseUnit unit, ITile target, IEventAwareAbilty ability, SequenceAction action):base(unit)
        {
            Ability = ability;
            Target = target;
            Action = action;
        }

        public override void Apply(HeroBattleState state)
		{
			// Batching must start before any sub-action runs, so that the ability's EmitEvent,
			// called last, can stop batching and wrap every event produced in between.
			if (Ability.Owner.EventDispatcher != null)
			{
				Ability.Owner.EventDispatcher.StartBatching();
			}
			base.Apply(state);
			Action.Apply(state);
			if (Ability is IActiveAbility)
			{
				((IActiveAbility)Ability).Use();
			}

			Ability.EmitEvent(this);
        }

		public override string ToString ()
		{
			return string.Format ("[Ability Action={0}]", Action);
		}

    }
}
