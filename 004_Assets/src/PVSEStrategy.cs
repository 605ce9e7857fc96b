/*
 * Brigand-island point of interest whose name-plate tracks the PVSE presenter. The widget is
 * refreshed once on creation and again on each mount-assault or state-change-timeout event. Both
 * handlers are removed through the widget's destroy callback. Taps open the brigand island when
 * the feature is unlocked, and the point of interest otherwise.
 */
using System;
using UnityEngine;
using HeroUI.Presenter.Objects;
using HeroUI.Presenter;
using HeroUI;
using HeroUI.Widgets;

public class PVSEStrategy : IDisposable, IPointOfInterestStrategy
{
    private IUIExecutor _uiExecutor;
    private IViewPresenter _viewPresenter;
    
    private GameObject _indicatorGo;
    private PointOfInterest _poi;
    
    private NamePlateIndicatorWidget _indicator;
    
    public PVSEStrategy(IUIExecutor uiExecutor, IViewPresenter viewPresenter, PointOfInterest poi, PointOfInterestElement element)
    {
        _uiExecutor = uiExecutor;
        _viewPresenter = viewPresenter;
        _poi = poi;
    }
    
    public string IndicatorPath()
    {
        return string.Empty;
    }
    
    public void OnCreateNamePlateIndicatorWidget(NamePlateIndicatorWidget indicator)
    {
        _indicator = indicator;
        // This refresh runs before the handlers are attached and before ShowBrigandIsland, so the
        // unlock state is set on the widget first.
        UpdateIndicator();
        
        IPVSEPresenter pvse = _viewPresenter.PVSEPresenter;
        pvse.OnMountAssault += UpdateIndicator;
        pvse.OnStateChangeTimeout += UpdateIndicator;
        // Fetches the presenter again at destroy time to detach the same two handlers.
        _indicator.OnDestroyWidget = () => {
            IPVSEPresenter pvse2 = _viewPresenter.PVSEPresenter;
            pvse2.OnMountAssault -= UpdateIndicator;
            pvse2.OnStateChangeTimeout -= UpdateIndicator;   
        };
        _indicator.ShowBrigandIsland(_poi);
    }
    
    private void UpdateIndicator()
    {
        IPVSEPresenter p = _viewPresenter.PVSEPresenter;
        _indicator.ShowBrigandIsland_UpdateUnlock(p);
    }
    
    public bool ShouldShowNameplate()
    {
        return true;
    }
    
    public void OnTap() 
    {
        if (_viewPresenter.PVSEPresenter.IsFeatureUnlocked) {
            _uiExecutor.OpenBrigandIsland(_poi);
        }
        else {
            _uiExecutor.OpenPointOfInterest(_poi);
        }
    }
    
    public UnityEngine.GameObject ProcessIndicator(UnityEngine.GameObject indicatorGo) 
    {
        // Kept, but returned unchanged with no further processing.
        _indicatorGo = indicatorGo;
        return _indicatorGo;
    }
    
    public virtual void Dispose()
    {
        
    }
}
