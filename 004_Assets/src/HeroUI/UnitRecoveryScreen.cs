using HeroUI.Presenter;

namespace HeroUI
{
    // A state inside the barracks that the barracks screen shows itself (the state has no view of its own).
    class UnitRecoveryScreen : InitState
    {
        /// <summary>
        /// None of the five arguments is stored, because the constructor body is empty.
        /// </summary>
        public UnitRecoveryScreen(IViewPresenter viewPresenter, IActionPresenter actionPresenter, IUIExecutor uiStateMachine, IUnityResourceInstantiator uiFactory, IPopupFactory popupFactory)
        {
        }
    }
}
