using UnityEngine;

namespace BattleView
{
    // The battle's end as a behaviour of the battle scene; the game's end behaviour fills it in.
    public abstract class UnityBattleEndBehaviour : MonoBehaviour, IBattleEndBehaviour
    {
        /// <summary>
        /// Subclasses supply all three members; this class adds no state.
        /// </summary>
        public abstract void Setup(TimerController timer);
        public abstract void Finish(BattleResultsInfo resultsInfo);
        public abstract void Back();
    }
}
