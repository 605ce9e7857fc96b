/*
 * Shows the exploration marker for one province: a 3D anchor object from the prefab factory and a
 * 2D button that follows it. Show hooks the province as an unlocking observer and builds the view
 * for the province's state. Each state builder first calls Hide, which disposes both objects and
 * cancels the province's recurring shire-pulse timer. While exploring, the button shows the
 * remaining time and instant-finish cost, refreshed on waiting-time callbacks, and every shire in
 * the province pulses every 3 seconds. Clicks are forwarded, with the province, to
 * OnButtonClicked.
 */
using System;
using Factories;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Presenter.Observers;
using HeroUI.Widgets;
using UnityEngine;
using HeroUI;

public class ExplorationIndicator : IWaitingTimeObserver, IProvinceUnlockingObserver
{
    private IPrefabFactory prefabFactory;
    
    private IUnityResourceInstantiator uiFactory;
    
    private Transform uiContainer;
    
    private INetworkStatusPresenter networkStatus;
    
    private IViewPresenter viewPresenter;
    
    private WorldMapViewController worldMapView;
    
    private TimerController timer;
    
    private FactoryPrefab indicator3d;
    
    private ProvinceExplorationHandler indicator2d;
    
    private IProvincePresenter _province;
    public IProvincePresenter Province
    {
        get
        {
            return _province;
        }
        private set
        {
            _province = value;
        }
    }
    
    private Vector3 displayPosition;
    
    public Action<IProvincePresenter> OnButtonClicked;
    
    /// <summary>
    /// Taken from Province.CurrentUnlocking on first use and then kept for later reads.
    /// </summary>
    private IWaitingTimePresenter __provinceWaiting;
    private IWaitingTimePresenter provinceWaiting {
        get {
            if (__provinceWaiting == null) {
                __provinceWaiting = Province.CurrentUnlocking;
            }
            return __provinceWaiting ;
        }
    }

    public ExplorationIndicator (IPrefabFactory prefabFactory, IUnityResourceInstantiator uiFactory, Transform uiContainer, INetworkStatusPresenter networkStatus, IViewPresenter viewPresenter, WorldMapViewController worldMapView, TimerController timer, IProvincePresenter province) 
    {
        this.prefabFactory = prefabFactory;
        this.uiFactory = uiFactory;
        this.uiContainer = uiContainer;
        this.networkStatus = networkStatus;
        this.viewPresenter = viewPresenter;
        this.worldMapView = worldMapView;
        this.timer = timer;
    }
    
    public void Show (IProvincePresenter province, Vector3 worldPosition)
    {
        Hook(province);
        displayPosition = worldPosition;
        // Only Locked, Exploring and Discoverable draw anything. Any other state leaves earlier
        // indicators in place while the new province is hooked.
        switch (province.State)
        {
        case ProvinceState.Locked:
            ShowExplorationPossible(province);
            break;
        case ProvinceState.Exploring:
            ShowExplorationRunning();
            break;
        case ProvinceState.Discoverable:
            ShowDiscoveryPossible();
            break;
        }
    }
    
    public void Hide ()
    {
        Hide3dIndicator();
        Hide2dIndicator();
        // The timer key matches the one used when scheduling, so only this province's pulsing is
        // cancelled. Province must be set at this point.
        timer.UnScheduleEvent("Shire_Pulsing_" + Province.Id);
    }
    
    private void Hook(IProvincePresenter province) 
    {
        Unhook();
        Province = province;
        if (Province != null) Province.ListenUnlocking(this);
    }
    
    private void Unhook () {
        if (Province != null) Province.UnlistenUnlocking(this);
        Province = null;
    }
                
                
    private void ShowExplorationPossible(IProvincePresenter province)
    {
        Hide ();
        // The 3D prefab is deactivated but still serves as the transform that the 2D button
        // follows.
        FactoryPrefab mapNotification = prefabFactory.GetInstance<FactoryPrefab>("WorldMap/BattleIndicators/Map_Exclamation_01");
        mapNotification.transform.position = displayPosition;
        mapNotification.gameObject.SetActive(false);
        indicator3d = mapNotification;
        Create2dIndicator();
        indicator2d.SetExplorable(province);
    }
    
    private void ShowExplorationRunning()
    {
        Hide ();
        FactoryPrefab mapNotification = prefabFactory.GetInstance<FactoryPrefab>("WorldMap/BattleIndicators/Map_Exclamation_01");
        mapNotification.transform.position = displayPosition;
        mapNotification.gameObject.SetActive(false);
        indicator3d = mapNotification;
        Create2dIndicator();
        UpdateRemainingTime();
        // Recurs every 3 seconds under a province-specific key, so Hide, FinishedUnlock or
        // ShowDiscoveryPossible can cancel it.
        timer.ScheduleRecurringEvent(3f, PulseShire, "Shire_Pulsing_" + Province.Id);
    }
    
    private void PulseShire()
    {
        foreach (string shireId in Province.ShiresInProvince) 
        {
            worldMapView.PulseShire(shireId, -1f);
        }
    }
    
    private void ShowDiscoveryPossible()
    {
        Hide ();
        // Unlike the other two states, the 3D marker stays visible here and pulsing is stopped.
        FactoryPrefab foundNotification = prefabFactory.GetInstance<FactoryPrefab>("WorldMap/BattleIndicators/Map_Exclamation_01");
        foundNotification.transform.position = displayPosition;
        indicator3d = foundNotification;
        Create2dIndicator();
        indicator2d.SetDiscoverable();
        timer.UnScheduleEvent("Shire_Pulsing_" + Province.Id);
    }
    
    /// <summary>
    /// indicator3d must be set first, because the new button follows its transform. Any previous
    /// button is disposed before a new one is made.
    /// </summary>
    private void Create2dIndicator()
    {
        Hide2dIndicator();
        indicator2d = uiFactory.GetInstance<ProvinceExplorationHandler>(uiContainer);
        indicator2d.FollowObject(indicator3d.transform);
        indicator2d.SetNetworkStatusPresenter(networkStatus);
        indicator2d.OnClick = HandleOnClicked;
    }
    
    private void HandleOnClicked()
    {
        // The null check lets the indicator run with no subscriber attached.
        if (OnButtonClicked != null) OnButtonClicked(Province);
    }
    
    private void Hide3dIndicator()
    {
        if (indicator3d != null) {
            indicator3d.Dispose();
            indicator3d = null;
        }
    }
    
    private void Hide2dIndicator()
    {
        if (indicator2d != null) {
            indicator2d.Dispose();
            indicator2d = null;
        }
    }
    
    private void UpdateRemainingTime()
    {
        if (indicator2d == null) return;
        // Remaining seconds are measured against the current Unix time. Nothing happens when no
        // button exists.
        indicator2d.SetTime(provinceWaiting.RemainingSeconds(HeroTime.UtcNowUnix), provinceWaiting.InstantFinishCost);
    }
    
    public void FinishedUnlock()
    {
        timer.UnScheduleEvent("Shire_Pulsing_" + Province.Id);
    }
    
    public void FinishedDiscovery() {}
    public void RemainingTimeChanged() 
    {
        // Ignored outside Exploring, so ticks that arrive in other states do not touch the button.
        if (Province.State == ProvinceState.Exploring) 
        {
            UpdateRemainingTime();
        }
    }
}
