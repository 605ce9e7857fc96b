namespace BattleView
{
    // A player of the battle as the context HUD shows it.
    public class BattleContextPlayerInfo
    {
        /// <summary>
        /// The only per-player data the HUD reads here.
        /// </summary>
        public string Name;
    }
}
