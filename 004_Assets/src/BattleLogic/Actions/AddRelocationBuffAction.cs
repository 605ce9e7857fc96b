/*
 * A timed buff that sets whether the target can be relocated, and restores the earlier value when
 * it ends through TimedBuffAction's turn or source-removal handlers.
 */
using BattleLogic.Units;

namespace BattleLogic.Actions
{
    public class AddRelocationBuffAction : TimedBuffAction
    {
        public bool CanBeRelocated { get; private set; }
        /// <summary>
        /// Captured in AddBuff and written back in RemoveBuff, so it is meaningful only after Apply
        /// has run.
        /// </summary>
        private bool before;

        public AddRelocationBuffAction(BaseUnit source, BaseUnit target, bool canBeRelocated, HeroBattleState turnSystem, int expireTurns, bool endsWithSource)
            : base(source, target, turnSystem, expireTurns, endsWithSource)
        {
            CanBeRelocated = canBeRelocated;
        }

        protected override void AddBuff()
        {
            before = Target.CanBeRelocated;
            Target.CanBeRelocated = CanBeRelocated;
        }

        protected override void RemoveBuff()
        {
            Target.CanBeRelocated = before;
        }

        public override string ToString()
        {
            return string.Format("[AddRelocationBuffAction: Source={0}, Target={1}, CanBeRelocated={2}]", Source, Target, CanBeRelocated);
        }
    }
}
