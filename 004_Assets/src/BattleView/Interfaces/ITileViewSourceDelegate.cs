namespace BattleView
{
    public interface ITileViewSourceDelegate
    {
    }
}
