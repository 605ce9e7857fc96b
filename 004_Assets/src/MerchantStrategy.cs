/*
 * Merchant point of interest gated by the merchant feature. While the feature is locked, it hides
 * its widget and the shire's animated props and ignores taps. Once unlocked, it shows the merchant
 * name-plate and taps open the merchant.
 */
using System;
using UnityEngine;
using HeroUI.Presenter.Objects;
using HeroUI.Presenter;
using HeroUI;
using HeroUI.Widgets;

public class MerchantStrategy : IDisposable, IPointOfInterestStrategy
{
    private IUIExecutor _uiExecutor;
    private IViewPresenter _viewPresenter;
    
    private PointOfInterest _poi;
    
    private NamePlateIndicatorWidget _indicator;
    
    public MerchantStrategy(IUIExecutor uiExecutor, IViewPresenter viewPresenter, PointOfInterest poi, PointOfInterestElement element)
    {
        _uiExecutor = uiExecutor;
        _viewPresenter = viewPresenter;
        _poi = poi;
    }
    
    public string IndicatorPath()
    {
        return string.Empty;
    }
    
    public bool ShouldShowNameplate()
    {
        return true;
    }
    
    public void OnCreateNamePlateIndicatorWidget(NamePlateIndicatorWidget indicator)
    {
        var isUnlocked = _viewPresenter.IsFeatureUnlocked(FeatureType.Merchant);
        if (!isUnlocked) {
            indicator.gameObject.SetActive(false);
            // The props object is found by the shire id followed by "_Props_Animated". If no such
            // object exists, only the widget is hidden.
            GameObject merchantAnimationObject = GameObject.Find(_poi.ShireId + "_Props_Animated");
            if (merchantAnimationObject != null) {
                merchantAnimationObject.SetActive(false);
            }
            // Returns early so the merchant look is never applied to the hidden widget.
            return;
        }
        indicator.ShowMerchant (_poi);
    }
    
    public void OnTap() 
    {
        var isUnlocked = _viewPresenter.IsFeatureUnlocked(FeatureType.Merchant);
        if (isUnlocked) {
           _uiExecutor.OpenMerchant(_poi);
        } 
    }
    
    public UnityEngine.GameObject ProcessIndicator(UnityEngine.GameObject indicatorGo) 
    {
        return indicatorGo;
    }
    
    public virtual void Dispose()
    {
        
    }
}
