/*
 * Records that a damage post-multiplier buff was added to or taken from a unit, and passes itself
 * to the matching Visit overload of a game-state visitor.
 */
using BattleLogic.Units;

namespace BattleLogic
{
    public class BonusPostMultiplierChangedEvent : IGameStateEvent
    {
        public IDamagePostMultiplier Buff;

        public BaseUnit Unit;

        public bool WasAdded;

        public BonusPostMultiplierChangedEvent(BaseUnit unit, IDamagePostMultiplier buff, bool wasAdded)
        {
            Unit = unit;
            Buff = buff;
            WasAdded = wasAdded;
        }

        public virtual void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
