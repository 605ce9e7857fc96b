namespace BattleView
{
    public interface IBattleRunnerView
    {
    }
}
