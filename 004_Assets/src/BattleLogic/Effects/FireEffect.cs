/*
 * Sets a tile burning for the turns of whoever stands on it. The constructor hooks DamagePerTurn
 * into the battle state's turn-will-change handler. On each trigger, a unit of the current player
 * on the tile gets scaled magical damage plus the tile's extra damage parts, queued through
 * FireDamageScheduler rather than applied at once. The counter drops only on the owning player's
 * turn changes, and the first trigger after it reaches zero unhooks the handler, strips the effect
 * from the tile and reports the deactivation.
 */
using BattleLogic;
using BattleLogic.Tiles;
using BattleLogic.Units;
using System;
using HeroLinq;

namespace BattleLogic.Effects
{
    /// <summary>
    /// Deals damage to own units every turn.
    /// Can be overwritten if another tile is placed.
    /// </summary>
    public class FireEffect : HinderingEffect
    {
        private double damagePercentage;
        private DamageSystem damageSystem;

        private ITile tile;
        private BaseHeroPlayer owningPlayer;

        private HeroBattleState battleState;


        /// <summary>
        /// RemoveAction needs this same delegate instance, so it is kept here instead of building a
        /// new lambda when removing.
        /// </summary>
        private Action<HeroBattleState> fireDamageAction;

        public FireEffect(ITile tile, HeroBattleState state, DamageSystem damageSystem, BaseHeroPlayer owningPlayer, double damagePercentage)
        {
            this.tile = tile;
            this.damagePercentage = damagePercentage;
            this.damageSystem = damageSystem;
            // With 2, damage can still be dealt up to the owning player's second turn change; the
            // next trigger of any player then removes the effect and deals no damage.
            TurnsRemaining = 2;
            battleState = state;
            this.owningPlayer = owningPlayer;
            WireEffectToTurnSystem();
        }

        public int TurnsRemaining { get; set; }

        private void WireEffectToTurnSystem()
        {
            fireDamageAction = (ts => DamagePerTurn(ts));
            battleState.OnTurnWillChangeEventHandler.AddAction(fireDamageAction);
        }

        private void RemoveEffect()
        {
            battleState.OnTurnWillChangeEventHandler.RemoveAction(fireDamageAction);
            tile.RemoveTerrainEffect(battleState.Board, this);

            if (battleState.EventDispatcher != null)
            {
                var ev = new FireEffectDeactivatedEvent(tile);
                battleState.EventDispatcher.EmitEvent(ev);
            }
        }

        /// <summary>
        /// Predicts the damage the unit would receive when it's its turn
        /// and reached after 2 turns (one from own and one from enemy)
        /// </summary>
        public DamagePrediction DamagePrediction(BaseUnit defender)
        {
            // Both bounds are scaled and then rounded with halves going to even: at 0.5, a Max of
            // 15 becomes 7.5 and then 8, and a Min of 13 becomes 6.5 and then 6.
            DamagePrediction dmg = damageSystem.MagicalDamagePrediction(defender.DamageSystem);
            /// We only have partial damage here
            dmg.Max = (int)Math.Round(dmg.Max * damagePercentage);
            dmg.Min = (int)Math.Round(dmg.Min * damagePercentage);
            return dmg;
        }

        private void DamagePerTurn(HeroBattleState turnSystem)
        {
            if (TurnsRemaining > 0)
            {
                var unit = tile.GetContent(turnSystem.Board) as BaseUnit;
                if (unit != null && unit.Owner == turnSystem.CurrentPlayer())
                {
                    var dmg = (int)Math.Round(damageSystem.MagicalDamageAgainst(unit.DamageSystem) * damagePercentage);
                    var parts = tile.DamageParts(turnSystem.Board, tile, dmg, DamageType.Magical);
                    // Example: scaled damage of 10 and tile parts of 3 and 2 schedule 15 in total.
                    var summedDmg = dmg + parts.Select(x => x.Amount).Sum();


                    battleState.FireDamageScheduler.AddDamageToTile(unit, new FireDamageInformation(summedDmg, parts));

                }
                if (turnSystem.CurrentPlayer() == owningPlayer)
                {
                    TurnsRemaining--;
                }
            }
            else
            {
                RemoveEffect();
            }
        }
    }
}
