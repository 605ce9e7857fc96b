/*
 * Base point-of-interest behaviour used by the subclasses through the protected fields set in the
 * constructor. It shows a neutral name-plate that is always visible, passes the indicator object
 * through unchanged, and routes taps by UI state and the shire's boss.
 */
using System;
using UnityEngine;
using Factories;
using HeroUI.Presenter.Objects;
using HeroUI.Presenter;
using HeroUI;
using HeroUI.Widgets;
public class DefaultStrategy : IDisposable, IPointOfInterestStrategy
{
    protected IUIExecutor _uiExecutor;
    protected PointOfInterest _poi;
    protected APlayableMission mission;
    protected IViewPresenter _viewPresenter;
    
    private bool _isReachable;
    
    public DefaultStrategy(PointOfInterest poi, IUIExecutor uiExecutor, APlayableMission mission, IViewPresenter viewPresenter)
    {
        _uiExecutor = uiExecutor;
        _poi = poi;
        this.mission = mission;
        _viewPresenter = viewPresenter;
    }
    
    public string IndicatorPath()
    {
        return string.Empty;
    }
    
    public virtual void OnCreateNamePlateIndicatorWidget(NamePlateIndicatorWidget indicator)
    {
        indicator.ShowNeutral(_poi);
    }
    
    public virtual bool ShouldShowNameplate()
    {
        return true;
    }
    
    public virtual void OnTap() 
    {
        // Counts as a boss fight once the shire's boss has been beaten at least once. With no
        // mission or no boss, it stays false.
        var isBossFight = false;
        if (mission != null) {
            var boss = _viewPresenter.GetBossForShire(mission._ShireId);

            if (boss != null) {
                isBossFight = boss.BeatenAmount > 0;
            }
        }
        
        if (_uiExecutor.CurrentState != HeroUI.State.WorldMap && _uiExecutor.CurrentState != HeroUI.State.MissionBriefing ) {
            _uiExecutor.OpenWorldMap();
            return;
        }
        
        // Outside the world map and the briefing, a tap only opens the world map. Otherwise, no
        // mission, or an unreachable shire with no beaten boss, opens the point of interest, and a
        // beaten boss opens the briefing. A reachable shire whose boss was never beaten does
        // nothing here.
        if (mission == null || (!mission._Shire._Reachable && !isBossFight)) 
        {
            _uiExecutor.OpenPointOfInterest(_poi);
        } 
        else if (isBossFight)  
        {
            _uiExecutor.OpenMissonBriefing(_viewPresenter.GetMission(mission._ShireId));
        }
        return;
    }
    
    public virtual GameObject ProcessIndicator(GameObject indicatorGo) 
    {
        return indicatorGo;
    }
    
    public virtual void Dispose()
    {
        
    }
}
