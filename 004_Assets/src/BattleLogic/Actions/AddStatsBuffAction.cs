/*
 * A timed buff that adds a stats modifier to the target. The same modifier instance is removed
 * when the rounds run out or, if asked, when the source leaves the board.
 */
using BattleLogic.StatsModifiers;
using BattleLogic.Units;

namespace BattleLogic.Actions
{
    public class AddStatsBuffAction : TimedBuffAction
    {
        public IStatsModifier Buff { get; private set; }

        /// <summary>
        /// Unlike AddDamageBuffAction, endsWithSource has no default here and must be passed.
        /// </summary>
        public AddStatsBuffAction(BaseUnit source, BaseUnit target, IStatsModifier buff, HeroBattleState turnSystem, int expireTurns, bool endsWithSource)
            : base(source, target, turnSystem, expireTurns, endsWithSource)
        {
            Buff = buff;
        }

        protected override void AddBuff()
        {
            Target.AddModifier(Buff);
        }

        protected override void RemoveBuff()
        {
            Target.RemoveModifier(Buff);
        }

        public override string ToString()
        {
            return string.Format("[AddStatsBuffAction: Source={0}, Target={1}, Buff={2}]", Source, Target, Buff.Name);
        }
    }
}
