/*
 * Drives the name-plate and the 3D world-map marker for a shire's boss point of interest. When the
 * mission is missing, unreachable or its boss inactive, the widget shows the boss state and the 3D
 * marker is hidden; otherwise the widget substates are cleared and the marker is shown. While an
 * inactive boss has a recorded victory, the strategy listens for waiting-time ticks. Once the boss
 * becomes active it switches over and stops listening.
 */
using UnityEngine;
using HeroUI.Presenter.Objects;
using HeroUI;
using HeroUI.Presenter;
using HeroUI.Widgets;
using Factories;
public class BossStrategy : DefaultStrategy, IWaitingTimeObserver
{
    NamePlateIndicatorWidget _indicator;
    IBossPresenter _boss;
    private IMissionPresenter __mission;
    /// <summary>
    /// Looked up on first use and then cached; a null result is looked up again on the next access.
    /// </summary>
    private IMissionPresenter _mission
    {
        get
        {
            if (__mission == null) {
                __mission = _viewPresenter.GetMission(_poi.ShireId);
            }
            return __mission;
        }
    }
    public override void Dispose()
    {
        _viewPresenter.UnregisterWaiting(this);
    }
    
    public BossStrategy(PointOfInterest poi, IUIExecutor uiExecutor, IViewPresenter viewPresenter, APlayableMission mission): base(poi, uiExecutor, mission, viewPresenter)
    {
    }
    
    public override bool ShouldShowNameplate()
    {
        return !_poi.IsMissionDefeated;
    }
    
    public override void OnCreateNamePlateIndicatorWidget(NamePlateIndicatorWidget indicator)
    {
        _indicator = indicator;
        _boss = _viewPresenter.GetBossForShire(_poi.ShireId);
        var hide = _mission == null || !(_mission.IsReachable && _boss.IsActive);
        if (hide) {
            _indicator.ShowBoss(_poi, _boss);
            RegisterWaitingTimeIfNecessary();
        }
        else {
            _indicator.HideAllSubstates();
        }
        ShowWorldmap3dIndicator(!hide);
    }
    
    private void RegisterWaitingTimeIfNecessary() {
        // Listens for the countdown only when the boss is inactive and has a LastVictory other
        // than 0. A value of 0 is treated as invalid, so no registration happens.
        const long INVALID_TIME = 0L;
        var isVictoryInvalid = _boss.LastVictory == INVALID_TIME;
        var shouldRegisterWaiting = !_boss.IsActive && !isVictoryInvalid;
        
        if (shouldRegisterWaiting) {
            _viewPresenter.RegisterWaitingTime(null, this); 
        }
    }
    
    private void ShowWorldmap3dIndicator (bool doShow) {
        (GameFlowManager._GameLoader as WorldMapLoader)._WorldMapController.SetIndicatorVisibility(_poi.ShireId, doShow);
    }
    
    public void RemainingTimeChanged()
    {
        var hide = _mission == null || !(_mission.IsReachable && _boss.IsActive);
        if (hide) _indicator.ShowBoss_UpdateTimer(_boss);
        else {
            _indicator.HideAllSubstates();
            ShowWorldmap3dIndicator(true);
            _viewPresenter.UnregisterWaiting(this);
        }
        
    }
}
