/*
 * Heals the unit standing on a village tile at each turn change, if that unit belongs to the
 * current player, and reports the healing as a HealEffectEvent. The constructor registers the turn
 * handler on the battle state, so the effect runs on every later turn change of that state.
 */
using System;
using BattleLogic.Units;
using BattleLogic.Tiles;
using BattleLogic.Effects;

namespace BattleLogic.Abilities
{
	[System.Serializable]
	public class VillageEffect
	{
		private ITile tile;
		private HeroBattleState state;

		public VillageEffect(ITile tile, HeroBattleState _state, double healPercentage)
		{
			if (tile == null)
			{
				throw new HeroGameModelException("Can't add village to null Tile");
			}
			// The handler uses the state it receives for the board and the current player, while
			// events go through the state captured here.
			_state.OnTurnWillChangeEventHandler.AddAction(turnSystem => OnTurnChanged(turnSystem));
			HealPercentage = healPercentage;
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
			int oldUnitsLeft = unit.DamageSystem.UnitsLeft;
			int hpHealed = unit.DamageSystem.Heal(HealPercentage);
			// The change in unit count is measured before and after Heal; for example, 3 units
			// left before and 5 after reports 2 units healed.
			int unitsHealed = unit.DamageSystem.UnitsLeft - oldUnitsLeft;
			HealEffectEvent dpe = new HealEffectEvent(unit, hpHealed, unitsHealed);
			if (state.EventDispatcher != null) {
				state.EventDispatcher.EmitEvent(dpe);
			}
		}

	}
}
