using HeroUI.Presenter;

namespace HeroUI
{
    // A state inside the barracks that the barracks screen shows itself (the state has no view of its own).
    class UnitLockedScreen : InitState
    {
        /// <summary>
        /// The constructor keeps none of its arguments, and its body is empty.
        /// </summary>
        public UnitLockedScreen(IViewPresenter viewPresenter, IUIExecutor uiStateMachine, IActionPresenter actionPresenter)
        {
        }
    }
}
