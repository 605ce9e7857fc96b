/*
 * Yield action that puts a FireEffect on tile To, owned by the unit's player and using
 * damagePercentage. When an event dispatcher exists, it then reports the fire with a
 * FireEffectActivatedEvent carrying the effect's remaining turns.
 */
using BattleLogic.Effects;
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic.Actions
{
    public class AddFireEffectAction : YieldAction
    {
		private double damagePercentage = 0.25;
        public ITile To { get; private set; }
        public BaseUnit Unit { get; private set; }
        public HeroBattleState TurnSystem { get; private set; }
		public DamageSystem damageSystem { get; private set; }

		public AddFireEffectAction(BaseUnit unit, ITile to, HeroBattleState turnSystem, double damagePercentage = 0.25)
            : base(unit)
        {
            To = to;
            Unit = unit;
            TurnSystem = turnSystem;
			this.damagePercentage = damagePercentage;
		    // The fire's damage system is derived from the unit's at construction, with its stats
		    // wrapped in NoCriticalModifier, and the same instance is used by each Apply.
		    damageSystem = this.Unit.DamageSystem.WithModifiedStats((IStats stats) => new NoCriticalModifier(stats));
        }

		public override void Apply (HeroBattleState state)
        {
			// Board and dispatcher come from the HeroBattleState given at construction, not from
			// the state passed to Apply.
			var fireEffect = new FireEffect(To, TurnSystem, damageSystem, Unit.Owner, damagePercentage);
            To.AddTerrainEffect(TurnSystem.Board, fireEffect);
            if (TurnSystem.EventDispatcher != null)
            {
                var gameEvent = new FireEffectActivatedEvent(Unit, To, fireEffect.TurnsRemaining);
                TurnSystem.EventDispatcher.EmitEvent(gameEvent);
            }
        }

        public override string ToString()
        {
            return string.Format("[TerrainEffectAction: Source={0}, To={1}]", Source, To);
        }   
    }
}
