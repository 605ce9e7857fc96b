namespace BattleView
{
    // What happens when the battle is over (its results shown) or left through the back menu.
    public interface IBattleEndBehaviour
    {
        /// <summary>
        /// Called with the battle's results; Back covers leaving without them.
        /// </summary>
        void Finish(BattleResultsInfo resultsInfo);
        void Back();
    }
}
