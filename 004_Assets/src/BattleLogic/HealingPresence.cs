/*
 * A passive ability that, each time the turn is about to change, heals its unit's weakest damaged
 * ally on a neighboring tile. The constructor subscribes to the state's turn-change handler and
 * unsubscribes when the unit is removed from the board. The weakest ally is the one with the
 * lowest HP share of its full stack. A HealEffectEvent then reports the HP restored and the change
 * in units left.
 */
using System;
using BattleLogic.Abilities;
using BattleLogic.Actions;

namespace BattleLogic
{
    [Serializable]
    public class HealingPresence : IAbility, IPassiveAbility
    {
        private readonly Units.BaseUnit _owner;
        public double HealPercentage;

        public HealingPresence(Units.BaseUnit unit, HeroBattleState state, double healPercentage)
        {
            _owner = unit;
            HealPercentage = healPercentage;
            InitEffect(state);
        }

        private void InitEffect(HeroBattleState state)
        {
            state.OnTurnWillChangeEventHandler.AddAction(OnTurnWillChange);
            _owner.OnRemoveFromBoardEventHandler.AddAction(unit => {
                state.OnTurnWillChangeEventHandler.RemoveAction(OnTurnWillChange);
            });
        }

        void OnTurnWillChange(HeroBattleState state)
        {
            // Does nothing once the unit has no tile, or while the current player owns it, so
            // healing happens only on turn changes during the other side's turns.
            if (_owner == null || _owner.CurrentTile == null || _owner.Owner == state.CurrentPlayer())
            {
                return;
            }

            Units.BaseUnit weakestUnit = GetTargetUnit(state);
            if (weakestUnit != null)
            {
                // Comparing UnitsLeft before and after the heal gives how many stack members it
                // brought back.
                int theBefore = weakestUnit.DamageSystem.UnitsLeft;
                int toHealthReturn = weakestUnit.DamageSystem.Heal (HealPercentage);
                int theAfter = weakestUnit.DamageSystem.UnitsLeft;
                EmitEvent (state, weakestUnit, toHealthReturn, theAfter - theBefore);
            }
        }

        /// <summary>
        /// Scans all neighbors and skips empty tiles, environment units and other owners' units.
        /// Returns null when no candidate is below full HP.
        /// </summary>
        private Units.BaseUnit GetTargetUnit(HeroBattleState state)
        {
            Units.BaseUnit theUnit = null;

            for (int i = 0; i < _owner.CurrentTile.Neighbors().Count; i++)
            {
                var currentTileObject = _owner.CurrentTile.Neighbors()[i].GetContent(state.Board);
                if (!IsValidCastTile(currentTileObject)) {
                    continue;
                }
                Units.BaseUnit weakestUnit = currentTileObject as Units.BaseUnit;
                UpdateWeakestUnit(ref weakestUnit, ref theUnit);
            }

            return theUnit;
        }

        private bool IsValidCastTile(Units.TileObject tileObject) {
            return tileObject is Units.BaseUnit &&
            !(tileObject is Units.EnvironmentUnit) &&
            tileObject.Owner == _owner.Owner;
        }

        private void UpdateWeakestUnit(ref Units.BaseUnit unit, ref Units.BaseUnit weakestUnit)
        {
            // A candidate replaces the current pick only when it is weaker by HP share and is
            // still below full HP.
            if (weakestUnit == null || IsUnitWeaker(unit, weakestUnit))
            {
                if (CanUnitBeHealed(unit))
                {
                    weakestUnit = unit;
                }
            }
        }

        private bool IsUnitWeaker(Units.BaseUnit unit, Units.BaseUnit weakestUnit)
        {
            // Compares HP as a fraction of full-stack HP. Example: 30 of 50 is 0.6, which beats 45
            // of 60 at 0.75.
            return (double)unit.HP / (double)GetMaxHP(unit) < (double)weakestUnit.HP / (double)GetMaxHP(weakestUnit);
        }

        private bool CanUnitBeHealed(Units.BaseUnit unit)
        {
            return unit.HP < GetMaxHP(unit);
        }

        private int GetMaxHP(Units.BaseUnit unit)
        {
            // Full HP is per-member HP times stack size, for example 10 × 5 = 50.
            return unit.UnitStats.HP * unit.UnitStats.StackSize;
        }

        private void EmitEvent(HeroBattleState state, Units.BaseUnit unit, int healedHP, int soldiersHealed)
        {
            // Emitted straight through the state's dispatcher rather than batched, and skipped
            // when there is no dispatcher.
            if (state.EventDispatcher != null)
            {           
                var theEvent = new HealEffectEvent (unit, healedHP, soldiersHealed);
                state.EventDispatcher.EmitEvent(theEvent);
            }
        }
    }
}
