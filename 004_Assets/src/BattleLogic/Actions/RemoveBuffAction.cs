/*
 * Takes a stats modifier off the target as soon as the action is applied, with no timing or source
 * tracking.
 */
using BattleLogic.StatsModifiers;
using BattleLogic.Units;

namespace BattleLogic.Actions
{
    public class RemoveBuffAction : YieldAction
    {
        public BaseUnit Target { get; private set; }
        public IStatsModifier Buff { get; private set; }

        public RemoveBuffAction(BaseUnit source, BaseUnit target, IStatsModifier buff)
            : base(source)
        {
            Target = target;
            Buff = buff;
        }

        /// <summary>
        /// The state argument is not used; only the stored target and buff matter.
        /// </summary>
        public override void Apply(HeroBattleState state)
        {
            Target.RemoveModifier(Buff);
        }

        public override string ToString()
        {
            return string.Format("[RemoveBuffAction: Source={0}, Target={1}, Buff={2}]", Source, Target, Buff.Name);
        }
    }
}
