/*
 * Stack-size display moves between idle, a stack-size animation and a residual-HP animation. The
 * residual-HP animation takes both start and end values.
 */
namespace BattleView.StackSize {
    public interface IStackSizeStateMachine {
        void GoToIdleState();
        void GoToAnimateStackSizeState(int currentStackSize, int newStackSize, int newResidualHP);
        void GoToAnimateResidualHpState(int initialStackSize, int initialResidualHp, int newStackSize, int newResidualHP);
    }
}
