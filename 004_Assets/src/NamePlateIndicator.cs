/*
 * Owns a 2D name-plate widget that follows a scene transform and forwards taps to OnTap. Show
 * recreates the widget. For harbour points of interest, it also registers as an availability
 * observer on every unlocked "gatcha" shop item, so the widget's chest state tracks whether any
 * item is free. Hide disposes the widget and unregisters from those items.
 */
using System;
using UnityEngine;
using Factories;
using HeroUI.Presenter.Objects;
using HeroUI.Presenter;
using HeroUI.Widgets;
using System.Collections.Generic;
using HeroUI;

public class NamePlateIndicator : IAvailabilityChangeObserver, IWaitingTimeObserver
{
    private IUnityResourceInstantiator uiFactory;
    private GameObject uiContainer;
    private IViewPresenter _viewPresenter;
    private NamePlateIndicatorWidget nameplateWidget;
    private Transform displayPosition;
    private List<IShopItemPresenter> _harborShipsRegistered = new List<IShopItemPresenter>();
    
    public Action OnTap
    {
        get;
        set;
    }
    
    public NamePlateIndicator(IUnityResourceInstantiator uiFactory, GameObject uiContainer, IViewPresenter viewPresenter) 
    {
        this.uiFactory = uiFactory;
        this.uiContainer = uiContainer;
        this._viewPresenter = viewPresenter;
    }
    
    public void Show (PointOfInterest poi, string name, Transform follow) 
    {
        // Stored before creation, because Create2dNameplate makes the widget follow this
        // transform.
        displayPosition = follow;
        Create2dNameplate();
        nameplateWidget.OnTap = HandleOnNameplateTap;
        
        if (poi.Type == PointOfInterestType.Harbour) {
            DebugLog.Info("registering tween");
            RegisterHarbourTween();
        }
    }
    
    public void Hide() 
    {
        Hide2dNameplate();
        
        // The list is kept after Hide; a later RegisterHarbourTween unregisters from it again
        // before clearing it.
        foreach (IShopItemPresenter ship in _harborShipsRegistered) 
        {
            ship.UnregisterAvailabilityChanges(this);
        }
    }
    
    private void HandleOnNameplateTap()
    {
        if (OnTap != null) {
            OnTap();    
        }
    }
    
    private void Create2dNameplate () 
    {
        Hide2dNameplate();
        nameplateWidget = uiFactory.GetInstance<NamePlateIndicatorWidget>(uiContainer.transform);
        nameplateWidget.FollowObject(displayPosition);
    }
    
    /// <summary>
    /// Returns the current widget, which is null before Show and after Hide.
    /// </summary>
    public NamePlateIndicatorWidget GetWidet () {
        return nameplateWidget;
    }
    
    private void RegisterHarbourTween () {
        
        // Earlier registrations are removed first, so showing twice does not leave duplicate
        // observers.
        UnregisterAvailabilityChanges();
        
        _harborShipsRegistered = _viewPresenter.GetUnlockedShopItemsOfType("gatcha");
        foreach (IShopItemPresenter ship in _harborShipsRegistered)
        {
            ship.RegisterAvailabilityChanges(this);
        }
        
        // Called once directly so the chest state is correct before the first change arrives.
        AvailabilityChanged();
    }
    
    public void AvailabilityChanged()
    {
        bool registerTween = false;
        
        // Re-reads the item list from the presenter rather than using the registered list. Any
        // unlocked, free item turns the chest state on.
        List<IShopItemPresenter> ships = _viewPresenter.GetUnlockedShopItemsOfType("gatcha");
        for (int i = 0, max = ships.Count; i < max; i++) 
        {
            IShopItemPresenter ship = ships[i];
            if (ship.Unlocked && ship.IsFree)
            {
                registerTween = true;
                break;
            }
        } 
        
        nameplateWidget.ShowNeutral_UpdateChestState(registerTween);
    }
    
    private void UnregisterAvailabilityChanges () {
        for (int i = 0; i < _harborShipsRegistered.Count; i++) 
        {
            IShopItemPresenter ship = _harborShipsRegistered[i];
            ship.UnregisterAvailabilityChanges(this);
        }
        
        _harborShipsRegistered.Clear();
    }
    
    public void RemainingTimeChanged()
    {
        
    }
    
    private void Hide2dNameplate () 
    {
        if (nameplateWidget != null) {
            nameplateWidget.Dispose();
            nameplateWidget = null;
        }
    }

}
