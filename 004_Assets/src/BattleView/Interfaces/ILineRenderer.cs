namespace BattleView
{
    public interface ILineRenderer
    {
    }
}
