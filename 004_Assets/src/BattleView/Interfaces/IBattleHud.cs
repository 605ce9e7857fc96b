namespace BattleView
{
    public interface IBattleHud
    {
    }
}
