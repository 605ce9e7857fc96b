namespace BattleView
{
    public interface IViewDataSourceDelegate
    {
    }
}
