/*
 * Expeditions point of interest that takes over from the default behaviour once the expeditions
 * feature is unlocked. Its widget follows the expedition presenter's state changes: it subscribes
 * when the widget is created and unsubscribes through the widget's destroy callback. Each refresh
 * shows either the expedition state or the neutral look.
 */
using UnityEngine;
using HeroUI;
using HeroUI.Presenter;
using HeroUI.Widgets;
using HeroUI.Presenter.Objects;

public class ExpeditionsStrategy : DefaultStrategy
{
    private GameObject _indicatorGo;
    private NamePlateIndicatorWidget _indicator;
    
    private bool Unlocked {
        get {
            return _viewPresenter.IsFeatureUnlocked (FeatureType.Expeditions);
        }
    }
    
    public ExpeditionsStrategy(IUIExecutor uiExecutor, IViewPresenter viewPresenter, PointOfInterest poi, PointOfInterestElement element, APlayableMission mission) : base(poi, uiExecutor, mission, viewPresenter)
    {
        _uiExecutor = uiExecutor;
        _viewPresenter = viewPresenter;
        _poi = poi;
    }
    
    public override void OnCreateNamePlateIndicatorWidget(NamePlateIndicatorWidget indicator)
    {
        _indicator = indicator;
        IExpeditionDataPresenter expeditions = _viewPresenter.GetExpeditions();
        expeditions.OnStateChanged += UpdateIndicator;
        // The handler is removed from the presenter fetched at destroy time, so the subscription
        // lasts only as long as the widget.
        _indicator.OnDestroyWidget = () => {
            IExpeditionDataPresenter exp = _viewPresenter.GetExpeditions();
            exp.OnStateChanged -= UpdateIndicator;
        };
        _indicator.ShowExpedition(_poi);
        UpdateIndicator();
    }
    
    private void UpdateIndicator()
    {
        IExpeditionDataPresenter expeditions = _viewPresenter.GetExpeditions();
        if (expeditions.Unlocked) {
            _indicator.ShowExpedition_UpdateState(expeditions);
        }
        else {
            _indicator.ShowNeutral(_poi);
        }
    }
    
    public override bool ShouldShowNameplate()
    {
        // When unlocked, the name-plate is always shown; when locked, the call defers to the base,
        // which also returns true.
        if (Unlocked) {
            return true;
        }
        return base.ShouldShowNameplate();
    }
    
    public override void OnTap() 
    {
        if (Unlocked) {
            _uiExecutor.OpenExpeditions(_poi);
        }
        else {
            base.OnTap();
        }
    }
    
    /// <summary>
    /// Both branches return the same object, because the base implementation hands its argument
    /// back.
    /// </summary>
    public override GameObject ProcessIndicator(GameObject indicatorGo) 
    {
        _indicatorGo = indicatorGo;
        if (!Unlocked) {
            _indicatorGo = base.ProcessIndicator(indicatorGo);
        }
        
        return _indicatorGo;
    }
    
    public virtual void Dispose()
    {
        
    }
}
