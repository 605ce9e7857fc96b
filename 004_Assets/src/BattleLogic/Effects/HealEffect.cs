/*
 * Heals the unit of the current player that stands on the tile each time the battle state's
 * turn-will-change handler fires. The handler is registered in the constructor, the heal goes
 * through the unit's damage system, and an event reports the hit points and whole units regained.
 */
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic.Effects
{
	public class HealEffect
	{
		private ITile tile;
		private HeroBattleState state;

		public HealEffect(ITile tile, HeroBattleState _state, double healPercentage)
		{
			if (tile == null)
			{
				throw new HeroGameModelException("Can't add village to null Tile");
			}

			_state.OnTurnWillChangeEventHandler.AddAction(turnSystem => this.OnTurnChanged(turnSystem));
			this.HealPercentage = healPercentage;
			this.tile = tile;
			this.state = _state;
		}

		public double HealPercentage { get; set; }

		private void OnTurnChanged(HeroBattleState state)
		{
			var unit = tile.GetContent(state.Board) as BaseUnit;
			if (unit != null && unit.Owner == state.CurrentPlayer())
			{
				OnUnitInTileTurn(unit);
			}
		}

		private void OnUnitInTileTurn(BaseUnit unit)
		{
			var oldUnitsLeft = unit.DamageSystem.UnitsLeft;
			var healedHp = unit.DamageSystem.Heal(HealPercentage);
			// Units regained is the UnitsLeft difference: 3 before and 5 after gives 2.
			var healedUnits = unit.DamageSystem.UnitsLeft - oldUnitsLeft;

			HealEffectEvent e = new HealEffectEvent(unit, healedHp, healedUnits);
			if (state.EventDispatcher != null)
				state.EventDispatcher.EmitEvent(e);
		}
	}
}
