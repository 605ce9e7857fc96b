/*
 * A passive that gives its unit extra movement and a damage bonus, both applied once in the
 * constructor from the values given, and reports which tiles the movement bonus newly opens up.
 */
using BattleLogic.Tiles;
using BattleLogic.Units;
using HeroLinq;
using BattleLogic.StatsModifiers;
using System.Collections.Generic;

namespace BattleLogic
{
    public class RushAbility : BattleLogic.Abilities.IAbility, BattleLogic.Abilities.IPassiveAbility
    {
        HeroBattleState state;
        BaseUnit owner;

        public int MovementBonus;
        public float DamageBonus;


        public RushAbility(HeroBattleState state, BaseUnit unit, float damageBonus, int movementBonus)
        {
            this.state = state;
            this.owner = unit;

            this.MovementBonus = movementBonus;
            this.DamageBonus = damageBonus;

            AddModifiers();

        }

        public static string RushBuff = "RushBuff";
        void AddModifiers()
        {
            owner.AddModifier(new MovementIncreasedBuff(RushBuff, MovementBonus));
            owner.AddDamageBonus(new RushDamageModifier(DamageBonus, owner, state.Board));
        }

        public IEnumerable<ITile> ExtendedReachTiles()
        {
            // Returns the tiles in the first reach set but not in the one computed with Movement
            // less the bonus; with Movement 5 and MovementBonus 2, the second search uses 3.
            var extendedMov = owner.ReachableTiles(state.Board, -1);
            var normalMov = owner.ReachableTiles(state.Board, owner.UnitStats.Movement - MovementBonus);
            return extendedMov.Except(normalMov);
        }
    }

}
