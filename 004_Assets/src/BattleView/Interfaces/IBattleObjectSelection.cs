namespace BattleView
{
    public interface IBattleObjectSelection
    {
    }
}
