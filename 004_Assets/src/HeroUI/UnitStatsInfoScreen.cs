using HeroUI.Presenter;

namespace HeroUI
{
    // A state inside the barracks that the barracks screen shows itself (the state has no view of its own).
    class UnitStatsInfoScreen : InitState
    {
        /// <summary>
        /// The constructor keeps none of its three arguments, and its body is empty.
        /// </summary>
        public UnitStatsInfoScreen(IViewPresenter viewPresenter, IUIExecutor uiStateMachine, IUnityResourceInstantiator uiFactory)
        {
        }
    }
}
