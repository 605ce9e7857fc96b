/*
 * A timed buff that adds a damage post-multiplier to the target. TimedBuffAction.Apply adds it,
 * then removes that same instance when the rounds run out or, if asked, when the source leaves the
 * board.
 */
using BattleLogic.Units;

namespace BattleLogic.Actions
{
    public class AddDamageBuffAction : TimedBuffAction
    {
        public IDamagePostMultiplier Multiplier { get; private set; }

        /// <summary>
        /// endsWithSource defaults to false, so the buff outlives its source unless the caller asks
        /// otherwise.
        /// </summary>
        public AddDamageBuffAction(BaseUnit source, BaseUnit target, IDamagePostMultiplier multiplier, HeroBattleState turnSystem, int expireTurns, bool endsWithSource = false)
            : base(source, target, turnSystem, expireTurns, endsWithSource)
        {
            Multiplier = multiplier;
        }

        protected override void AddBuff()
        {
            Target.AddDamageBonus(Multiplier);
        }

        protected override void RemoveBuff()
        {
            Target.RemoveDamageBonus(Multiplier);
        }

        public override string ToString()
        {
            return string.Format("[AddDamageBuffAction: Source={0}, Target={1}]", Source, Target);
        }
    }
}
