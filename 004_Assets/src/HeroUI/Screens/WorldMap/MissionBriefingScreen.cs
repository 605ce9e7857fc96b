/*
 * Opens the mission briefing for a mission through the shared mission services. Entry sets up
 * hooks and shows the briefing. Exit removes the hooks and hides the briefing only when the state
 * is not being re-entered.
 */
using HeroUI.Presenter;
using HeroUI.Presenter.Observers;
using HeroUI.Presenter.Objects;
using UnityEngine;

namespace HeroUI.Screens.WorldMap
{
    public class MissionBriefingScreen : IUIStateHandler<IMissionPresenter>
    {
        IActionPresenter actionPresenter;
        IMissionReplacedStatusPresenter missionReplacedStatusObserver;

        public MissionBriefingScreen (IUIExecutor executor, IActionPresenter actionPresenter,
            IUnityResourceInstantiator uiFactory, IViewPresenter viewPresenter, IPopupFactory popupFactory)
        {
            this.actionPresenter = actionPresenter;
        }

        public void OnEntryWithArguments (IMissionPresenter mission)
        {
            ScreenServices.Instance.Missions.SetupHooks();
            ScreenServices.Instance.Missions.ShowMissionBriefing(mission);
        }

        public void OnExit (bool IsReentry)
        {
            // On re-entry the briefing stays visible. The hooks are removed every time and set up
            // again by the next entry.
            if(IsReentry==false)
                ScreenServices.Instance.Missions.HideBriefing();
            ScreenServices.Instance.Missions.RemoveHooks();
        }
            
        public bool CloseRequest ()
        {
            return true;
        }

        public void Dispose ()
        {
        }
    }
}
