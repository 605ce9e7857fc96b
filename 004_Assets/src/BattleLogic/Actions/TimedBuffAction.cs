using BattleLogic.Units;
using HeroLinq;

namespace BattleLogic.Actions
{
    /// <summary>
    /// Puts a buff on a unit for a number of rounds (counted when the turn comes back to the first player;
    /// 0: until it is taken off), and takes it off early when the unit that gave it leaves the board, if asked to.
    /// </summary>
    public abstract class TimedBuffAction : YieldAction
    {
        public BaseUnit Target { get; private set; }
        public HeroBattleState TurnSystem { get; private set; }
        public int ExpireTurns { get; private set; }
        public bool EndsWithSource { get; private set; }

        protected TimedBuffAction(BaseUnit source, BaseUnit target, HeroBattleState turnSystem, int expireTurns, bool endsWithSource)
            : base(source)
        {
            Target = target;
            TurnSystem = turnSystem;
            ExpireTurns = expireTurns;
            EndsWithSource = endsWithSource;
        }

        protected abstract void AddBuff();

        protected abstract void RemoveBuff();

        public override void Apply(HeroBattleState state)
        {
            AddBuff();
            // turnsLeft is captured per Apply, so each application counts down on its own.
            var turnsLeft = ExpireTurns;
            var source = Source as BaseUnit;
            System.Action<HeroBattleState> onTurn = null;
            System.Action<BaseUnit> onGone = null;
            // end unhooks both handlers first and then removes the buff.
            System.Action end = () =>
            {
                TurnSystem.OnTurnWillChangeEventHandler.RemoveAction(onTurn);
                if (source != null)
                {
                    source.OnRemoveFromBoardEventHandler.RemoveAction(onGone);
                }
                RemoveBuff();
            };
            onTurn = battle =>
            {
                // Counts only when the incoming player is the first one. With ExpireTurns 2, the
                // buff ends on the second such change.
                if (battle.CurrentPlayer() == battle.Players.First() && --turnsLeft == 0)
                {
                    end();
                }
            };
            onGone = unit => end();
            // With ExpireTurns 0 or less no turn handler is added, so only the source leaving the
            // board can end the buff.
            if (ExpireTurns > 0)
            {
                TurnSystem.OnTurnWillChangeEventHandler.AddAction(onTurn);
            }
            // A unit that buffs itself is not watched for leaving.
            if (EndsWithSource && source != null && source != Target)
            {
                source.OnRemoveFromBoardEventHandler.AddAction(onGone);
            }
        }
    }
}
