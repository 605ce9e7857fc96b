/*
 * Gate point of interest whose name-plate shows only while the invasions feature is still locked.
 * Taps and indicators use the default behaviour.
 */
using UnityEngine;
using Factories;
using HeroUI.Presenter.Objects;
using HeroUI.Presenter;
using HeroUI;

public class GatePvPStrategy : DefaultStrategy
{
    public GatePvPStrategy(PointOfInterest poi, IUIExecutor uiExecutor, APlayableMission mission, IViewPresenter viewPresenter) : base(poi, uiExecutor, mission, viewPresenter)
    {
        _viewPresenter = viewPresenter;
    }
    
    public override bool ShouldShowNameplate()
    {
        return !_viewPresenter.IsFeatureUnlocked (FeatureType.Invasions);
    }
    
    public virtual void Dispose()
    {
        
    }
}
