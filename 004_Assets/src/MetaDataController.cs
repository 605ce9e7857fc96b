/*
 * Stores win counts for PvE, PvP and bandit battles copied from parsed user metadata, plus their
 * total computed at load time.
 */
using Hero.Network;

public class MetaDataController
{
    #region Fields, variables , properties

    private int _pveBattleCount;
    private int _pvpBattleCount;
    private int _banditBattleCount;

    public int _PvEBattleCount { get { return _pveBattleCount; } }
    public int _PvPBattleCount { get { return _pvpBattleCount; } }
    public int _BanditBattleCount { get { return _banditBattleCount; } }
    public int AllWonBattlesAmount { get; private set; }
    #endregion

    #region Constructor
    public MetaDataController()
    {

    }
    #endregion

    #region Basic methods
    public void Destroy()
    {

    }
    #endregion

    #region Loading data from server
    public void LoadFromUserState(UserStateParser.ParsedMetaData data)
    {
        this._pveBattleCount = data.PVE.win;
        this._pvpBattleCount = data.PVP.win;
        this._banditBattleCount = data.Bandits.win;
        // Example: 3 PvE, 2 PvP and 1 bandit win give 6; this class sets the total nowhere else.
        this.AllWonBattlesAmount = this._pveBattleCount + this._pvpBattleCount + _banditBattleCount;
    }
    #endregion

} // end class
