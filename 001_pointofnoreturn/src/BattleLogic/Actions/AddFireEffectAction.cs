/*
 * Places a fire terrain effect on a target tile on behalf of a unit, and can be rebuilt against
 * another battle state. The fire's damage comes from the unit's original damage system with
 * critical hits switched off, scaled by damagePercentage, which is 0.25 unless given.
 */
using System;
using BattleLogic.Units;
using BattleLogic.Tiles;
using BattleLogic;
using BattleLogic.Effects;

namespace BattleLogic.Actions
{
	[Serializable]
	public class AddFireEffectAction : YieldAction
	{
        double damagePercentage = 0.25;

        public AddFireEffectAction (BaseUnit unit, ITile to, HeroBattleState turnSystem,double damagePercentage=0.25) : base(unit)
		{
			this.To = to;
			this.Unit = unit;
			this.TurnSystem = turnSystem;
            this.damagePercentage = damagePercentage;
		}

		public ITile To { get; private set;}
		public BaseUnit Unit { get; private set;}
		public HeroBattleState TurnSystem { get; private set;}


		/// <summary>
		/// Uses the TurnSystem captured at construction, not the state argument, for both the board
		/// and the dispatcher. The event is emitted only when a dispatcher is attached.
		/// </summary>
		public override void Apply (HeroBattleState state)
		{
			//fire effects do not use luck
			var immutableSystem =Unit.DamageSystem.OriginalDamageSystem()
                                .WithModifiedStats(stats => new NoCriticalModifier(stats));
			
			var fireEffect = new FireEffect(To,TurnSystem,immutableSystem,damagePercentage);
			
			To.AddTerrainEffect(TurnSystem.Board,fireEffect);
			if (TurnSystem.EventDispatcher != null)
			{
				var fireEffectEvent = new FireEffectActivatedEvent(Unit,To,fireEffect.TurnsRemaining);
				TurnSystem.EventDispatcher.EmitEvent(fireEffectEvent);
				
			}
		}

		public override PlayerAction CopyFrom (HeroBattleState battle)
		{
			var clonned = new AddFireEffectAction(SourceFrom(battle) as BaseUnit,To,battle,damagePercentage);
			return clonned;
		}

		public override string ToString ()
		{
			return string.Format ("[TerrainEffectAction: Source={0}, To={1}]", Source, To);
		}


	}
}
