namespace BattleView
{
    public interface IContextBattleHud
    {
    }
}
