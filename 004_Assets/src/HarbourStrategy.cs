/*
 * Harbour point of interest that decorates its name-plate with an indicator object, shown while
 * any unlocked "gatcha" shop item is free. ProcessIndicator stores the object and builds the
 * state. The strategy then observes the availability of every unlocked item and rebuilds the whole
 * state on each change. Taps open the harbour once any such item is unlocked, and the point of
 * interest otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using HeroUI.Presenter.Objects;
using HeroUI.Presenter;
using HeroUI;
using HeroUI.Widgets;

public class HarbourStrategy : IDisposable, IAvailabilityChangeObserver, IWaitingTimeObserver, IPointOfInterestStrategy
{
    private IUIExecutor _uiExecutor;
    private IViewPresenter _viewPresenter;
    private List<IShopItemPresenter> _ships;
    
    private GameObject _indicatorGo;
    private PointOfInterest _poi;
    private PointOfInterestElement _element;
    
    public HarbourStrategy(IUIExecutor uiExecutor, IViewPresenter viewPresenter, PointOfInterest poi, PointOfInterestElement element)
    {
        _uiExecutor = uiExecutor;
        _viewPresenter = viewPresenter;
        _poi = poi;
        _element = element;
        _ships = new List<IShopItemPresenter>();
    }
    
    public string IndicatorPath()
    {
        return "WorldMap/Map_GodRay";
    }
    
    public bool ShouldShowNameplate()
    {
        return true;
    }
    
    public virtual void OnCreateNamePlateIndicatorWidget(NamePlateIndicatorWidget indicator)
    {
        indicator.ShowNeutral(_poi);
    }
    
    public void OnTap() 
    {
        var hasShips = _viewPresenter.HasUnlockedAnyShopItemOfType("gatcha");
        if (hasShips) _uiExecutor.OpenHarbour(_poi);
        else _uiExecutor.OpenPointOfInterest(_poi);
    }
    
    public UnityEngine.GameObject ProcessIndicator(UnityEngine.GameObject indicatorGo) 
    {
        // Must run before any availability callback, because the rebuild uses the stored object.
        // Returns null instead of the object.
        _indicatorGo = indicatorGo;
        UpdateHarbourState();
        return null;
    }
    
    private void UpdateHarbourState()
    {
        // Dropping old registrations before refetching keeps each item registered only once, even
        // after repeated rebuilds.
        foreach(var ship in _ships) 
        {
            ship.UnregisterAvailabilityChanges(this);
        }
        _ships.Clear();
        _ships.AddRange(_viewPresenter.GetUnlockedShopItemsOfType("gatcha"));
        
        var registerTween = false;
        foreach (var ship in _ships)
        {
            // One unlocked, free item is enough: with three items of which only one is free, the
            // indicator is still switched on.
            if (ship.Unlocked && ship.IsFree) 
            {
                registerTween = true;
                break;
            }
        }
        
        foreach(var ship in _ships) 
        {
            ship.RegisterAvailabilityChanges(this);
        }
        
        var indicatorTransform = _indicatorGo.transform;
        // Parented under the element's name-plate widget, centred and scaled by (50, 30, 40).
        indicatorTransform.SetParent(_element.GetNamePlate().GetWidet().transform);
        indicatorTransform.localPosition = Vector3.zero;
        indicatorTransform.localScale = new Vector3(50f, 30f, 40f);
        
        _indicatorGo.SetActive(registerTween);
    }
    
    public void AvailabilityChanged()
    {
        UpdateHarbourState();
    }
    
    public void RemainingTimeChanged () {}
    public virtual void Dispose()
    {
        
    }
}
