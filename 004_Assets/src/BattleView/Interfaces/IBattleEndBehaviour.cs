namespace BattleView
{
    public interface IBattleEndBehaviour
    {
    }
}
